/*
 * Applies a shared body material and an environment cubemap to a vehicle model. Awake finds the
 * child named by kasa through Custom.SearchHierarchyForBone, takes its shared material, and
 * collects every child MeshRenderer that uses the same material, along with the renderer of the
 * glass child. SetObj writes dust, far and cubemap values into that material and assigns it to
 * every collected renderer. Because of this, SetStyle and SetColor swap the body material on all
 * of them at once. The cubemap comes from MenuManager when it exists, otherwise from GameManager's
 * current track.
 */
using UnityEngine;
using System.Collections.Generic;

public class SetVehicleStyle : MonoBehaviour
{
	private Material sharedMat;
	private MeshRenderer glassMesh;
    private List<MeshRenderer> sharedMeshes = new List<MeshRenderer>();

    const string glassStr = "glass";
    const string kasa = "kasa";
    const string dustVal = "_DustValue";
    const string farVal = "_FarValue";
    const string cubemapVal = "_Cubemap";
    const string colorVal = "_Color";
	private void Awake()
	{
		Transform m_transform = transform;

		Transform parentObj = Custom.SearchHierarchyForBone(m_transform, kasa);

		// Without the body child Awake stops early: no renderers are collected and SetObj is not
		// run.
		if (parentObj == null)
        {
            return;
        }

		sharedMat = parentObj.GetComponent<MeshRenderer>().sharedMaterial;

        // The list is filled only once, from the material found at Awake, and later material swaps
        // reuse it.
        if (sharedMeshes == null || sharedMeshes.Count == 0)
        {
            foreach (MeshRenderer body in GetComponentsInChildren<MeshRenderer>())
            {
                if (body.sharedMaterial == sharedMat)
                {
                    sharedMeshes.Add(body);
                }
            }
        }

		Transform glass = Custom.SearchHierarchyForBone(m_transform, glassStr);
		if (glass != null)
		{
			glassMesh = glass.GetComponent<MeshRenderer>();
		}

        SetObj();
	}

    void SetObj()
    {

        Cubemap cube = FindCubemap();
        if (sharedMat != null)
        {
            // Editing sharedMaterial changes the material asset itself, so every object that uses
            // it is affected, not just this vehicle.
            sharedMat.SetFloat(dustVal, 1f);
            sharedMat.SetFloat(farVal, 0f);
            if(cube != null)
                 sharedMat.SetTexture(cubemapVal, cube);
        }
        if (cube != null && glassMesh != null)
        {
            glassMesh.sharedMaterial.SetTexture(cubemapVal, cube);
            

        }

        foreach (MeshRenderer body in sharedMeshes)
        {
            body.sharedMaterial = sharedMat;
        }
    }

    Cubemap FindCubemap()
    {
        if(MenuManager.Instance != null)
           return MenuManager.Instance.cubemap;
        if(GameManager.Instance != null && GameManager.Instance.currentTrack != null)
            return GameManager.Instance.currentTrack.cubemap;

        return null;
    }

	public void SetStyle(Material mat, bool editMode = false)
	{
		sharedMat = mat;
        SetObj();
    }

	/// <summary>
	/// The colour goes into the passed material first, and then SetObj overwrites its dust, far and
	/// cubemap values and assigns it to the body renderers.
	/// </summary>
	public void SetColor(Color color, Material colorMat , bool editMode = false)
	{
		sharedMat = colorMat;
        sharedMat.SetColor(colorVal, color);
        SetObj();
    }
}
