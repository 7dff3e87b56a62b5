/*
 * Holds the opening module pool and the visuals the manager applies in InitialSetup. SetUp gathers
 * and initialises its GRLevelModule children, PlaceModule places a random inactive one and returns
 * its exit anchor, and FreeModules frees them all.
 */
using UnityEngine;

public class GRStartAreaRoot : MonoBehaviour 
{
    public Texture2D skyTexture;

    public Color fogColor = Color.white;
    public Color areaGlobalColor = Color.white;

    public Transform moduleRoot;

    private GRLevelModule[] moduleList;

	public void SetUp(GRLevelModuleManager manager)
	{
        moduleList = moduleRoot.GetComponentsInChildren<GRLevelModule>();
        foreach (GRLevelModule module in moduleList)
        {
            module.SetUp(manager);
        }
	}

    public void FreeModules()
    {
        foreach (GRLevelModule module in moduleList)
        {
            module.FreeModule();
        }
    }

    public Transform PlaceModule(Transform nextPosition)
    {
        int palcementIndex = Random.Range(0, moduleList.Length);
        while (moduleList[palcementIndex].isActive)
        {
            palcementIndex = Random.Range(0, moduleList.Length);
        }
        return moduleList[palcementIndex].PlaceModule(nextPosition);
    }
}
