/// <summary>
/// Inspector-editable settings that pair a physics material with its tire-mark renderer, particle
/// emitter, surface kind, grip and drag.
/// </summary>
[System.Serializable]
public class GroundMaterial
{
    public UnityEngine.PhysicMaterial physicMaterial;
    public TireMarksRenderer marksRenderer;
    public TireParticleEmitter particleEmitter;
    public SurfaceType surfaceType;
    public float grip = 1;
    public float drag = 0.1f;

    public enum SurfaceType
    {
        Hard,
        Soft
    }
}
