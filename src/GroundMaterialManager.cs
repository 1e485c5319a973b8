/*
 * Finds the settings entry whose physics material matches a given one by scanning groundMaterials
 * in order.
 */
using UnityEngine;

public class GroundMaterialManager:MonoBehaviour
{
    public GroundMaterial[] groundMaterials = new GroundMaterial[0];

    /// <summary>
    /// Returns the first match, so later entries with the same material are never used; returns
    /// null when nothing matches.
    /// </summary>
    public GroundMaterial GetGroundMaterial(PhysicMaterial physicMaterial)
    {
        for (int i = 0, n = groundMaterials.Length; i < n; i++)
        {
            if (groundMaterials[i].physicMaterial == physicMaterial)
            {
                return groundMaterials[i];
            }
        }
        return null;
    }
}
