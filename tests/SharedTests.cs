using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The rules of the shared classes that the games' jobs rest on, driven on objects made here.</summary>
public class SharedTests
{
	/// <summary>
	/// Each call makes its own GameObject carrying one new component.
	/// </summary>
	static T Make<T>(string name) where T : Component { return new GameObject(name).AddComponent<T>(); }

	[Fact]
	public void TokenProgressBecomesATokenAndIsSaved()
	{
		// A new folder, so the second Runner reloads what the first saved.
		string data = Path.Combine(Path.GetTempPath(), "shared-" + Guid.NewGuid().ToString("N"));
		new Runner(_ => { }, data);
		TokenManager tokens = Make<TokenManager>("TokenManager");
		tokens.AddProgress(0.7f);
		tokens.AddProgress(0.5f);
		Assert.Equal(1, tokens.tokens);
		// 0.7 + 0.5 = 1.2 gives one whole token with 0.2 carried over.
		Assert.Equal(0.2f, tokens.progress, 3);

		new Runner(_ => { }, data);
		tokens = Make<TokenManager>("TokenManager");
		Assert.Equal(1, tokens.tokens);
		// A new TokenManager on the same data reads both values back.
		Assert.Equal(0.2f, tokens.progress, 3);
	}

	[Fact]
	public void BookingNeedsAFreeTokenAndTheBoostLastsOneRun()
	{
		new Runner(_ => { });
		TokenManager tokens = Make<TokenManager>("TokenManager");
		UICheckbox checkbox = Make<UICheckbox>("ExtraLifeBoost");
		checkbox.startsChecked = false;
		BoostButtonController boost = checkbox.gameObject.AddComponent<BoostButtonController>();
		boost.checkbox = checkbox;
		// Empty arrays, so the boost button has no widgets to color or fade.
		boost.colorControlledWidgets = boost.alphaToggleTrueWidgets = boost.alphaToggleFalseWidgets = new GameObject[0];
		tokens.extraLifeButton = boost;
		// One engine step, so the components start up before the clicks.
		Engine.Step();

		checkbox.SendMessage("OnClick");
		Assert.False(checkbox.isChecked);
		// With no token the click neither checks the box nor turns the boost on.
		Assert.False(boost.state);

		tokens.AddProgress(1f);
		checkbox.SendMessage("OnClick");
		Assert.True(boost.state);
		// The click booked the only token, so a further booking fails.
		Assert.False(tokens.BookToken());

		tokens.UseTokens();
		Assert.True(tokens.extraLifeUnlocked);
		Assert.Equal(0, tokens.tokens);
		// Spending the booked token turns the extra life on and clears the box.
		Assert.False(checkbox.isChecked);

		tokens.usedExtraLife = true;
		tokens.UseTokens();
		Assert.False(tokens.extraLifeUnlocked);
		// Once the extra life was used, the next UseTokens turns it off again, so a boost lasts
		// one run.
		Assert.False(tokens.usedExtraLife);
	}

	[Fact]
	public void ARunForEndsOnOne()
	{
		new Runner(_ => { });
		float last = 0f, lastWithStop = 0f;
		bool successful = false;
		// The cast picks the RunFor form whose callback returns nothing.
		Delayer.RunFor(1f, (Delayer.Running)(t => last = t));
		Delayer.RunFor(1f, t => { lastWithStop = t; return true; }).Then(s => successful = s);
		Engine.Run(1.5f);
		// The last value passed is exactly 1, whatever the frame times.
		Assert.Equal(1f, last);
		Assert.Equal(1f, lastWithStop);
		// A run that finishes reports true to Then.
		Assert.True(successful);
	}

	[Fact]
	public void SpecialPowerIsSpentOnceUntilUnblocked()
	{
		new Runner(_ => { });
		SpecialPowerManager special = Make<SpecialPowerManager>("SpecialPowerManager");
		// Full needs 3. Adding 2 is not enough, and adding 2 more reaches 4, which is full.
		special.maxSpecialPower = 3;
		int full = 0, used = 0;
		SpecialPowerManager.SpecialPowerHandler onFull = () => full++, onUsed = () => used++;
		SpecialPowerManager.onSpecialFull += onFull;
		SpecialPowerManager.onSpecialUsed += onUsed;
		try
		{
			special.AddSpecialPower(2);
			Assert.False(special.UseSpecialPower());
			special.AddSpecialPower(2);
			Assert.True(special.specialPowerFull);
			Assert.True(special.UseSpecialPower());
			Assert.False(special.specialPowerFull);

			special.AddSpecialPower(3);
			// A spend blocks the next one until UnBlockSpecialPower is called, even when full.
			Assert.False(special.UseSpecialPower());
			special.UnBlockSpecialPower();
			Assert.True(special.UseSpecialPower());
			Assert.Equal(2, full);
			Assert.Equal(2, used);
		}
		finally
		{
			// The events are static, so the handlers are removed even when an assert fails, to
			// keep them from firing in other tests.
			SpecialPowerManager.onSpecialFull -= onFull;
			SpecialPowerManager.onSpecialUsed -= onUsed;
		}
	}

	[Fact]
	public void TiltIsReadFromTheReferenceAttitude()
	{
		new Runner(_ => { });
		InputManager input = Make<InputManager>("InputManager");
		input.SetReference(Vector3.forward);
		Input.acceleration = new Vector3(0.25f, 0f, -0.97f);
		// Relative to a forward reference, this reading gives 0.5 raw and 0.44 after the deadzone.
		Assert.Equal(0.5f, input.horizontalInputNoDeadzone, 2);
		Assert.Equal(0.44f, input.horizontalInput, 2);

		input.ResetReference();
		// After a reset the current reading is the new reference, so both axes read 0.
		Assert.Equal(0f, input.horizontalInputNoDeadzone, 2);
		Assert.Equal(0f, input.verticalInputNoDeadzone, 2);
	}

	[Fact]
	public void ATutorialShowsOnceAndWaitsWhileInactive()
	{
		new Runner(_ => { });
		GameObject root = new GameObject("Tutorials"), tutorial = new GameObject("UNCTutorial04");
		tutorial.transform.parent = root.transform;
		TutorialPanelManager tutorials = root.AddComponent<TutorialPanelManager>();
		tutorials.SetActiveState(false);
		tutorials.PlayTutorial("UNCTutorial04");
		Engine.Run(1f);
		// While the manager is inactive, the tutorial waits and does not show.
		Assert.False(tutorial.activeSelf);

		tutorials.SetActiveState(true);
		Engine.Step();
		Assert.True(tutorial.activeSelf);
		// Showing the tutorial saves its _Seen flag.
		Assert.Equal(1, PlayerPrefs.GetInt("UNCTutorial04_Seen"));
		Engine.Run(tutorials.tutorialDuration + 0.1f);
		Assert.False(tutorial.activeSelf);

		tutorials.PlayTutorial("UNCTutorial04");
		Engine.Step();
		// A tutorial that has been seen does not show again.
		Assert.False(tutorial.activeSelf);
	}
}
