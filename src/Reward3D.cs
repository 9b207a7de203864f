/*
 * Plays the assigned tween whenever this object becomes enabled.
 */
using UnityEngine;

public class Reward3D : MonoBehaviour
{
	public TweenPlayer player;

	private void OnEnable()
	{
		player.Play();
	}
}
