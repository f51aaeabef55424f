// Stand-in for the Medvedya Sprite Deformer tools: the animation component type only; it deforms nothing.
using UnityEngine;

namespace Medvedya.SpriteDeformerTools
{
	public class SpriteDeformerAnimation : MonoBehaviour { }
}
