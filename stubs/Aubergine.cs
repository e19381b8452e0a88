// Stand-in for Aubergine's post-process effects package: the five camera effects GameControler.cs switches.
using UnityEngine;

namespace Aubergine
{
	public class PP_SecurityCamera : MonoBehaviour
	{
	}

	public class PP_Desaturate : MonoBehaviour
	{
		public float amount;
	}

	public class PP_LensCircle : MonoBehaviour
	{
	}

	public class PP_Vignette : MonoBehaviour
	{
	}

	public class PP_SimpleBloom : MonoBehaviour
	{
	}
}
