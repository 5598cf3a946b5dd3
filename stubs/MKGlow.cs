// Stand-in for the MK Glow image effect: a component that can be switched on and off; nothing is drawn.
namespace MKGlowSystem {
	public class MKGlow : UnityEngine.MonoBehaviour { }
}
