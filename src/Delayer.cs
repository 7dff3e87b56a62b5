/*
 * Runs callbacks after a delay, or every frame for a span of time, by starting coroutines on one
 * hidden MonoBehaviour that Init creates on first use. The RunFor overloads return a chain object
 * whose Then callback fires once the run ends. In the stop variant the per-frame callback can end
 * the run early, and the chain is told whether it finished.
 */
using UnityEngine;
using System.Collections;

public static class Delayer
{	
	public class ChainedDelay
	{
		public delegate void Callback();
		Callback callback = null;

		public ChainedDelay()
		{
		}
		
		public void Execute()
		{
			if(callback != null)
				callback();
		}
		
		/// <summary>
		/// Keeps only one callback, so a later Then replaces an earlier one.
		/// </summary>
		public void Then(ChainedDelay.Callback callback)
		{
			this.callback = callback;
		}
	}
	
	public class ChainedDelayWithStop
	{
		public delegate void Callback(bool successful);
		Callback callback = null;

		public ChainedDelayWithStop()
		{
		}
		
		public void Execute(bool successful)
		{
			if(callback != null)
				callback(successful);
		}
		
		public void Then(ChainedDelayWithStop.Callback callback)
		{
			this.callback = callback;
		}
	}

	public delegate void Delayed();
	public delegate void Running(float interpolatedTime);
	public delegate bool RunningWithStop(float interpolatedTime);

	private static NestedDelayer coroutineObject = null;

	static bool initialized = false;
	
	public static void Init()
    {
        // Only the first call creates the CoroutineHandler object; later calls reuse its
        // component.
        if (coroutineObject != null)
            return;

		initialized = true;
		GameObject coroutineObjectOwner = new GameObject("CoroutineHandler");
		coroutineObject = coroutineObjectOwner.AddComponent<NestedDelayer>();
    }
	
	public static void DelayOneFrame(Delayed callback)
	{
		Init();
		coroutineObject.StartCoroutine(WaitOneFrame(callback));
	}

	public static void DelaySeconds(float time, Delayed callback)
	{
		Init();
		coroutineObject.StartCoroutine(WaitSeconds(time, callback));
	}

	public static ChainedDelay RunFor(float time, Running callback)
	{
		Init();
		ChainedDelay chain = new ChainedDelay();
		// StartCoroutine runs up to the first yield at once, so the callback sees 0 before RunFor
		// returns. With a negative time the whole run, including chain.Execute, finishes here,
		// before the caller can call Then.
		coroutineObject.StartCoroutine(RunFor_coroutine(time, callback, chain));
		return chain;
	}
	
	public static ChainedDelayWithStop RunFor(float time, RunningWithStop callback)
	{
		Init();
		ChainedDelayWithStop chain = new ChainedDelayWithStop();
		coroutineObject.StartCoroutine(RunFor_coroutine(time, callback, chain));
		return chain;
	}

	static IEnumerator WaitOneFrame(Delayed callback)
	{
		yield return null;
		callback();
	}

	static IEnumerator WaitSeconds(float time, Delayed callback)
	{
		// WaitForSeconds counts scaled time, so a time scale of 0 holds the callback back.
		yield return new WaitForSeconds(time);
		callback();
	}
	
	/// <summary>
	/// Passes t/time from 0 upward, then 1 once t has passed time (twice if t lands on it). E.g.
	/// time 1 at 0.3 s frames: 0, 0.3, 0.6, 0.9, 1. Time 0 passes NaN (0/0) once before the 1, and a
	/// negative time passes only the 1.
	/// </summary>
	static IEnumerator RunFor_coroutine(float time, Running callback, ChainedDelay chain)
	{
		float t = 0;
		
		while(t <= time)
		{
			callback(t / time);
			yield return null;
			t += Time.deltaTime;
		}
		callback(1f);
		
		chain.Execute();
	}
	
	static IEnumerator RunFor_coroutine(float time, RunningWithStop callback, ChainedDelayWithStop chain)
	{
		bool successful = true;
		
		float t = 0;
		
		while(t <= time)
		{
			// A false return stops the run at once: the final callback(1f) is skipped and the
			// chain receives false.
			if(callback(t / time) == false)
			{
				successful = false;
				break;
			}
			
			yield return null;
			t += Time.deltaTime;
		}
		if(successful && callback(1f) == false)
		{
			successful = false;
		}
		
		chain.Execute(successful);
	}

}
