/*
 * Drives endless track generation: it picks the current area, places modules ahead through that
 * area's GRAreaRoot, and frees modules left behind. Start runs SetUp on every area root, the
 * shared general root and the start root, which InitialSetup then depends on. PlaceModule runs a
 * transition, start and standard state machine with counters for area length and difficulty. Each
 * placement's returned anchor becomes nextPosition.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GRLevelModuleManager : MonoBehaviour
{
    public GRAreaRoot[] difficultyRoots;
    public GRGeneralAreaRoot generalAreaRoot;
    public GRDynamicObjectManager dynamicObjectManager;
    public GRStartAreaRoot startModuleList;
    public Camera gameCamera;

    public Renderer skyboxRenderer;
    private Material skyboxMaterial;
    private bool skyboxInverse;

    public int preplacedModules = 2;
    public int modulesPerTransition = 10;
    public int modulesPerDifficulty = 20;

    public float transitionTime = 6.0f;

    public int maxTries = 100000;

	void Awake()
	{
        skyboxMaterial = skyboxRenderer.material;

        // The manager's own transform anchors the first module; EndGame and OnPlayerReset restore
        // it.
        nextPosition = transform;

        GRGame.onInitialize += Initialize;
        GRGame.onDeinitialize += Deinitialize;
	}

    void Start()
    {
        levelModuleDictionary = new Dictionary<string, GRAreaRoot>();
        List<string> tempList = new List<string>();
        foreach (GRAreaRoot moduleList in difficultyRoots)
        {
            moduleList.SetUp(this, generalAreaRoot);
            // Areas are keyed by GameObject name, so two roots with the same name make
            // Dictionary.Add throw.
            levelModuleDictionary.Add(moduleList.transform.name, moduleList);
            tempList.Add(moduleList.transform.name);
        }
        generalAreaRoot.SetUp(this);
        startModuleList.SetUp(this);

        levelModuleRootNames = tempList.ToArray();
    }

	void OnDestroy()
	{
        GRGame.onInitialize -= Initialize;
        GRGame.onDeinitialize -= Deinitialize;
        Deinitialize();
    }

    private void Initialize()
    {
        GRGame.onGameStart += StartGame;
        GRGame.onGameEnd += EndGame;
        GRGame.onGameInitialSetup += InitialSetup;
        GRGame.onPlayerReset += OnPlayerReset;
        GRGame.onActivateGame += Activate;
        GRGame.onDeactivateGame += Deactivate;
    }

    private void Deinitialize()
    {
        GRGame.onGameStart -= StartGame;
        GRGame.onGameEnd -= EndGame;
        GRGame.onGameInitialSetup -= InitialSetup;
        GRGame.onPlayerReset -= OnPlayerReset;
        GRGame.onActivateGame -= Activate;
        GRGame.onDeactivateGame -= Deactivate;
    }

    /// <summary>
    /// Set by the activate and deactivate game events; while false, FreeModule ignores requests and
    /// exited modules stay placed.
    /// </summary>
    private bool isActive;
    private void Activate()
    {
        isActive = true;
    }

    private void Deactivate()
    {
        isActive = false;
    }

    private void StartGame()
    {
    }

	private void EndGame()
	{
        lastModule = null;
        nextPosition = transform;

        foreach (string name in levelModuleDictionary.Keys)
        {
            levelModuleDictionary[name].FreeModules();
        }
        generalAreaRoot.FreeModules();
        startModuleList.FreeModules();
	}

    int areaModuleCount;
    private int difficultyLevel;
    private int difficultyModuleCount;

    private string currentModuleList;
    private Dictionary<string, GRAreaRoot> levelModuleDictionary;
    private string[] levelModuleRootNames;
    
    private Transform nextPosition;

    private GRLevelModule lastModule;

    private bool placeTransitionNext;
    private bool placeStartNext;

	/// <summary>
	/// Picks a random first area and queues its start module, then places the GRStartAreaRoot
	/// module and preplacedModules more, the first of which is that area's start module.
	/// </summary>
	private void InitialSetup()
	{
        currentModuleList = levelModuleRootNames[Random.Range(0, levelModuleRootNames.Length)];
        placeTransitionNext = false;
        placeStartNext = true;

        areaModuleCount = modulesPerTransition;
        difficultyLevel = 0;
        difficultyModuleCount = modulesPerDifficulty;

        gameCamera.backgroundColor = startModuleList.fogColor;
        RenderSettings.fogColor = startModuleList.fogColor;

        // With skyboxInverse false and _echoMix black, _MainTex is the visible sky layer, which
        // TransitionRoutine relies on.
        skyboxInverse = false;

        GlobalColorManager.instance.SetColor(startModuleList.areaGlobalColor);
        skyboxMaterial.SetTexture("_MainTex", startModuleList.skyTexture);
        skyboxMaterial.SetColor("_echoMix", Color.black);

        nextPosition = startModuleList.PlaceModule(nextPosition);
        for (int i = 0; i < preplacedModules; ++i)
        {
            PlaceModule();
        }
	}

    /// <summary>
    /// Clears and rebuilds the track in the current area with that area's visuals; unlike
    /// InitialSetup it places no GRStartAreaRoot module and keeps the area and difficulty counters.
    /// </summary>
    private void OnPlayerReset()
    {
        lastModule = null;
        nextPosition = transform;

        foreach (string name in levelModuleDictionary.Keys)
        {
            levelModuleDictionary[name].FreeModules();
        }
        generalAreaRoot.FreeModules();
        startModuleList.FreeModules();

        placeTransitionNext = false;
        placeStartNext = true;

        gameCamera.backgroundColor = levelModuleDictionary[currentModuleList].fogColor;
        RenderSettings.fogColor = levelModuleDictionary[currentModuleList].fogColor;

        skyboxInverse = false;

        GlobalColorManager.instance.SetColor(levelModuleDictionary[currentModuleList].areaGlobalColor);
        skyboxMaterial.SetTexture("_MainTex", levelModuleDictionary[currentModuleList].skyTexture);
        skyboxMaterial.SetColor("_echoMix", Color.black);       

        for (int i = 0; i < preplacedModules; ++i)
        {
            PlaceModule();
        }
    }

    /// <summary>
    /// Order is transition, then start, then standard. areaModuleCount drops on every placement:
    /// with modulesPerTransition 10, a transition leaves 9 and the start leaves 8, so eight
    /// standard modules reach 0 and schedule the next transition. The first area gets nine.
    /// </summary>
    public void PlaceModule()
    {
        if (!levelModuleDictionary.ContainsKey(currentModuleList))
        {
            Debug.LogError("MODULE LIST NOT FOUND!");
            return;
        }
        GRAreaRoot moduleList = levelModuleDictionary[currentModuleList];

        if (placeTransitionNext)
        {
            placeTransitionNext = false;

            placeStartNext = true;

            areaModuleCount = modulesPerTransition;

            // The transition module comes from the area being left; the next area is chosen only
            // afterwards.
            nextPosition = moduleList.PlaceTransitionModule(nextPosition);

            int tries = 0;
            // Redraws until the name differs from the current area; with a single area the loop
            // exhausts maxTries, logs the error and stays on it.
            string nextModuleList = levelModuleRootNames[Random.Range(0, levelModuleRootNames.Length)];
            while (nextModuleList == currentModuleList && tries < maxTries)
            {
                ++tries;
                nextModuleList = levelModuleRootNames[Random.Range(0, levelModuleRootNames.Length)];
            }
            currentModuleList = nextModuleList;
            if (tries >= maxTries)
            {
                Debug.LogError("AREA PICK FAILED!");
            }
        }
        else if (placeStartNext)
        {
            placeStartNext = false;

            nextPosition = moduleList.PlaceStartModule(nextPosition);
        }
        else
        {
            nextPosition = moduleList.PlaceModule(nextPosition, difficultyLevel);

            // Only standard modules count toward difficulty: every modulesPerDifficulty of them
            // raises the level by one, and area roots clamp it to their highest pool.
            --difficultyModuleCount;
            if (difficultyModuleCount <= 0)
            {
                ++difficultyLevel;
                difficultyModuleCount = modulesPerDifficulty;
            }
        }

        --areaModuleCount;
        if (areaModuleCount <= 0)
        {
            placeTransitionNext = true;
        }
    }

    /// <summary>
    /// Keeps one exited module placed: the previously exited module is freed and this one is
    /// remembered until the next exit.
    /// </summary>
    public void FreeModule(GRLevelModule newLastModule)
    {
        if (!isActive)
        {
            return;
        }
        if (lastModule != null)
        {
            lastModule.FreeModule();
        }
        lastModule = newLastModule;
    }

    public void DoTransition()
    {
        StartCoroutine(TransitionRoutine());
    }

    /// <summary>
    /// currentModuleList already names the next area here, since it changes when the transition
    /// module is placed.
    /// </summary>
    private IEnumerator TransitionRoutine()
    {
        float lerpValue = 0.0f;
        Color startColor = gameCamera.backgroundColor;
        Color startGlobalColor = GlobalColorManager.instance.GetColor();
        Color currentColor;

        // Loads the new sky into the hidden slot: _Layer1Tex while skyboxInverse is false,
        // _MainTex after one flip.
        if (skyboxInverse)
        {
            skyboxMaterial.SetTexture("_MainTex", levelModuleDictionary[currentModuleList].skyTexture);
        }
        else
        {
            skyboxMaterial.SetTexture("_Layer1Tex", levelModuleDictionary[currentModuleList].skyTexture);
        }

        while (lerpValue < 1.0f)
        {
            currentColor = Color.Lerp(startColor, levelModuleDictionary[currentModuleList].fogColor, lerpValue);
            gameCamera.backgroundColor = currentColor;
            RenderSettings.fogColor = currentColor;

            skyboxMaterial.SetColor("_echoMix", Color.Lerp(
                    skyboxInverse ? Color.white : Color.black,
                    skyboxInverse ? Color.black : Color.white,
                    lerpValue));

            GlobalColorManager.instance.SetColor(
                Color.Lerp(
                    startGlobalColor,
                    levelModuleDictionary[currentModuleList].areaGlobalColor,
                    lerpValue)); 

            // lerpValue rises by frame time over transitionTime, so 6 seconds at 60 frames a
            // second take about 360 frames.
            lerpValue += Time.deltaTime / transitionTime;
            yield return null;
        }
        // Records which slot now holds the visible sky for the next transition.
        skyboxInverse = !skyboxInverse;
        gameCamera.backgroundColor = levelModuleDictionary[currentModuleList].fogColor;
    }
}
