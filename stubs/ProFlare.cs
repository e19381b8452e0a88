// Stand-in for the ProFlare asset package: the lens flare on a star, with the one member GameControler.cs sets.
using UnityEngine;

public class ProFlare : MonoBehaviour
{
	public bool RaycastPhysics;
}
