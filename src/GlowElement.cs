/*
 * Loops every clip of the attached Animation at AnimationSpeed, restarting on Start and on each
 * re-enable.
 */
using UnityEngine;

public class GlowElement : MonoBehaviour
{
		public float AnimationSpeed = 1.0f;

		void Start()
		{
				SetUpAnimation();
		}

		void OnEnable()
		{
				SetUpAnimation();
		}

		void SetUpAnimation()
		{
				// Expects an Animation component on the same object.
				Animation anim = gameObject.GetComponent<Animation>();
				anim.wrapMode = WrapMode.Loop;
				anim.playAutomatically = true;
				foreach(AnimationState state in anim)
				{
						state.speed = AnimationSpeed;
				}
				anim.Play();
		}
}
