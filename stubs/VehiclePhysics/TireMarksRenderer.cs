// Stand-in for the vehicle-physics asset's TireMarksRenderer component (skid marks); no marks are drawn here.
using UnityEngine;

public class TireMarksRenderer : MonoBehaviour
{
}
