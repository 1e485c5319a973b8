// Stand-in for the vehicle-physics asset's TireParticleEmitter component (tire smoke/dust); nothing is emitted here.
using UnityEngine;

public class TireParticleEmitter : MonoBehaviour
{
}
