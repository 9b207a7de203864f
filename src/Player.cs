/*
 * Drives the player character's reactions. It loads the equipped model, mirrors bomb defusing into
 * the animator and reacts to trigger contact with cars, collectables and bombs. Injuries become
 * sounds, animations, quest progress and armor loss through GameMaster. A hit taken with health
 * above 1 makes the player immortal for 2.5 seconds, during which Blink pulses the material's
 * _Blink value. Update also counts down the splash delay and the magnet timer, and CharacterReset
 * restores the model and these states for a new run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour
{
	/// <summary>
	/// Seconds left until the water splash shows; a value at or below zero means no splash is
	/// pending.
	/// </summary>
	public float showSplashParticleForTime = -1f;
	public AnimationController animationController;

	public GameObject empBombAnimationPrefab;
	private GameObject empBombAnimationObject;

	public Transform playerPos;
	public TweenPosition playerPosTo;

	public GameObject splashParticleObject;
	public ParticleWaterSplash splashParticle;

	public GameObject[] playerModel;
	private BombManager bombManager;

	public Material blinkingMaterial;
	/// <summary>
	/// Target of the blink pulse. It starts at 0, so the first pulse fades the material out.
	/// </summary>
	private float BlinkTo;

	private float actualBlink = 1f;
	private float blinkDelay = 0.5f;

	public bool immortal;
	public bool canMove = true;

	public float magnetTime;
	public ParticleSystem magnetParticle;

	public ParticleSystem dropRewardParticle;
	// Use this for initialization
	void Start()
	{
		bombManager = Singleton<BombManager>.Instance;

		// The equipped character index picks the model, which is spawned as a child; its Animator
		// is handed to the animation controller.
		GameObject model = Instantiate(playerModel[Singleton<GameSettings>.Instance.data.characterEquipped], transform, false);
		animationController.pyrotechnist = model.GetComponent<Animator>();
	}

	// Update is called once per frame
	void Update()
	{
		if (bombManager.isDefusing)
		{
			animationController.Defusing = true;
		}
		else
		{
			animationController.Defusing = false;
		}

		// The splash plays once, when the countdown crosses zero. It is placed at the player's x
		// and z at a fixed water height and toggled off then on to restart its effects.
		if (showSplashParticleForTime > 0f)
		{
			showSplashParticleForTime -= Time.deltaTime;
			if (showSplashParticleForTime <= 0f)
			{
				Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.JumpWater);
				splashParticleObject.transform.position = new Vector3(playerPos.position.x, -0.172f, playerPos.position.z);
				splashParticleObject.SetActive(false);
				splashParticleObject.SetActive(true);
			}
		}

		Blink();

		if (!GameStateManager.isPaused)
		{
			// While time remains the timer counts down; once it is negative, the magnet particle
			// is stopped. Paused frames freeze both.
			if (magnetTime >= 0f)
			{
				magnetTime -= Time.deltaTime;
			}
			else if (magnetParticle.isPlaying)
			{
				magnetParticle.Stop();
			}
		}
	}

	void OnTriggerEnter(Collider col)
	{
		if (col.tag.Equals("Car"))
		{
			bool dirRight = false;

			// The knock-back direction comes from the sign of the car's x scale: positive means
			// right.
			if (col.gameObject.transform.localScale.x > 0f)
			{
				dirRight = true;
			}

			if (dirRight)
			{
				SetInjure(Bounce.Direction.RIGHT, InjureType.car);
			}
			else
			{
				SetInjure(Bounce.Direction.LEFT, InjureType.car);
			}
		}

		// These four tags are collected only while the collectable reports isActive.
		if (col.tag.Equals("Coin") || col.tag.Equals("Time") || col.tag.Equals("Magnet") || col.tag.Equals("FBBox"))
		{
			Collectable collectable = col.GetComponent<Collectable>();
			if (collectable.isActive)
			{
				collectable.Collect();
			}
		}

		// Entering a bomb's trigger starts defusing; OnTriggerExit stops it.
		if (col.tag.Equals("Bomb"))
		{
			BaseBomb bomb = col.GetComponent<BaseBomb>();
			bomb.StartDefusing();
		}
	}

	private void OnTriggerExit(Collider col)
	{
		if (col.tag.Equals("Bomb"))
		{
			BaseBomb bomb = col.GetComponent<BaseBomb>();
			bomb.StopDefusing();
		}
	}

	public void FellIntoWater(Material waterMaterial, bool fromStep = false)
	{
		canMove = false;
		splashParticle.ChangeColor(waterMaterial);

		// A fall from a step waits 0.9 seconds before the splash, other falls 0.7.
		if (fromStep)
		{
			showSplashParticleForTime = 0.9f;
		}
		else
		{
			showSplashParticleForTime = 0.7f;
		}

		animationController.JumpToWater();
		// SetInjure lets water injuries through even while immortal, so this fall always costs
		// armor.
		SetInjure(Bounce.Direction.NONE, InjureType.water);
		Debug.Log("FellIntoWater");
	}

	public void SetDeath(DeathType deathType)
	{
		// Only water deaths replay the jump-to-water animation; the none case only logs.
		switch(deathType)
		{
			case DeathType.none:
				Debug.Log("Death-Quick");
				break;
			case DeathType.water:
				animationController.JumpToWater();
				Debug.Log("Death-Water");
				break;
		}




		string objectName = string.Empty;
		RaycastHit hitInfo;

		if (Physics.Raycast(new Vector3(-15.5f, -10, gameObject.transform.position.z), new Vector3(0, 1, 0), out hitInfo))
		{
			objectName = hitInfo.collider.transform.parent.name.ToString();
		}
		else if (Physics.Raycast(new Vector3(-15.5f, -10, gameObject.transform.position.z + 1), new Vector3(0, 1, 0), out hitInfo))
		{
			objectName = hitInfo.collider.transform.parent.name.ToString();
		}


		if (magnetParticle.isPlaying)
		{
			magnetParticle.Stop();
		}

		// Stops the defusing sound before logging the death and ending the game.
		Singleton<AudioManager>.Instance.soundAudioSourceDefusing.Stop();
		Analytics.Instance.logDeathEvent(deathType.ToString());
		Singleton<GameMaster>.Instance.EndGame();
	}

	public void SetAlive()
	{
	}

	public void SetInjure(Bounce.Direction direction = Bounce.Direction.DOWN, InjureType type = InjureType.none, bool ignorePause = false)
	{
		int randInt = -1;

		// Once health is zero, no further injury is processed.
		if (Singleton<GameMaster>.Instance.health <= 0)
		{
			return;
		}

		bool animateHit = false;

		// With health above 1 the player plays the hit animation and gets temporary immortality;
		// otherwise the fall animation plays.
		if (Singleton<GameMaster>.Instance.health > 1)
		{
			animateHit = true;
		}

		// Logged before the pause and immortality checks, so the event is recorded even when no
		// damage follows.
		Analytics.Instance.logInjureEvent(type.ToString());

		if (!GameStateManager.isPaused || ignorePause)
		{

			// Immortality blocks every injury type except water.
			if (!immortal || type == InjureType.water)
			{
				switch (type)
				{
					case InjureType.car:
						Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.CarHit);
						Singleton<QuestManager>.Instance.IncreaseValue(Quest.Type.CarHit, 1);
						if (animateHit)
						{
							immortal = true;
							animationController.Hit(direction);
							StartCoroutine(IE_StopBlinking());
							// The integer Random.Range excludes its max, so 0 to 4 selects one of
							// five voice lines. The fall branch picks one of three.
							randInt = UnityEngine.Random.Range(0, 5);

							if (randInt == 0)
							{
								Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Hit, 0.5f);
							}
							else if (randInt == 1)
							{
								Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Hit2, 0.5f);
							}
							else if (randInt == 2)
							{
								Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Hit3, 0.5f);
							}
							else if (randInt == 3)
							{
								Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Medic, 0.5f);
							}
							else if (randInt == 4)
							{
								Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Help, 0.5f);
							}
						}
						else
						{
							animationController.Fall(direction);
							randInt = UnityEngine.Random.Range(0, 3);

							if (randInt == 0)
							{
								Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Hit, 0.5f);
							}
							else if (randInt == 1)
							{
								Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Hit2, 0.5f);
							}
							else if (randInt == 2)
							{
								Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Hit3, 0.5f);
							}
						}

						// Each damaging case removes one armor point and passes its own death type
						// to GameMaster.
						Singleton<GameMaster>.Instance.RemoveArmor(1, DeathType.car);
						break;

					case InjureType.explosion:

						Singleton<QuestManager>.Instance.IncreaseValue(Quest.Type.ExplosionHit, 1);

						if (animateHit)
						{
							immortal = true;
							animationController.Hit(direction);
							StartCoroutine(IE_StopBlinking());
						}
						else
						{
							animationController.Fall(direction);
						}

						Singleton<GameMaster>.Instance.RemoveArmor(1, DeathType.explosion);
						break;

					case InjureType.sniper:

						Singleton<QuestManager>.Instance.IncreaseValue(Quest.Type.SniperHit, 1);

						if (animateHit)
						{
							immortal = true;
							animationController.Hit(direction);
							StartCoroutine(IE_StopBlinking());

							randInt = UnityEngine.Random.Range(0, 5);

							if (randInt == 0)
							{
								Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Hit, 0.5f);
							}
							else if (randInt == 1)
							{
								Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Hit2, 0.5f);
							}
							else if (randInt == 2)
							{
								Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Hit3, 0.5f);
							}
							else if (randInt == 3)
							{
								Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Medic, 0.5f);
							}
							else if (randInt == 4)
							{
								Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Help, 0.5f);
							}
						}
						else
						{
							animationController.Fall(direction);

							randInt = UnityEngine.Random.Range(0, 3);

							if (randInt == 0)
							{
								Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Hit, 0.5f);
							}
							else if (randInt == 1)
							{
								Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Hit2, 0.5f);
							}
							else if (randInt == 2)
							{
								Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Hit3, 0.5f);
							}
						}

						Singleton<GameMaster>.Instance.RemoveArmor(1, DeathType.sniper);
						break;

					case InjureType.water:
						Singleton<QuestManager>.Instance.IncreaseValue(Quest.Type.WaterHit, 1);
						Singleton<GameMaster>.Instance.RemoveArmor(1, DeathType.water);
						break;

					case InjureType.minigame:
						randInt = UnityEngine.Random.Range(0, 3);

						if (randInt == 0)
						{
							Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Noo, 0.5f);
						}
						else if (randInt == 1)
						{
							Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Noo2, 0.5f);
						}
						else if (randInt == 2)
						{
							Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.DearGod, 0.5f);
						}

						// Minigame hits grant immortality but play no hit animation.
						if (animateHit)
						{
							immortal = true;
							StartCoroutine(IE_StopBlinking());
						}
						else
						{
							animationController.Fall(direction);
						}

						Singleton<GameMaster>.Instance.RemoveArmor(1, DeathType.minigame);
						break;
				}
			}
		}
	}

	/// <summary>
	/// Destroy takes effect at the end of the frame. The new model is spawned after the loop, so it
	/// is not among the children being destroyed.
	/// </summary>
	public void ResetCharacterModel()
	{
		foreach (Transform child in transform)
		{
			Destroy(child.gameObject);
		}
		GameObject model = Instantiate(playerModel[Singleton<GameSettings>.Instance.data.characterEquipped], transform, false);
		animationController.pyrotechnist = model.GetComponent<Animator>();
	}

	public void CharacterReset()
	{
		ResetCharacterModel();

		canMove = true;
		immortal = false;
		blinkingMaterial.SetFloat("_Blink", 1f);
		blinkDelay = 0.5f;
		// Zero lets the next unpaused Update push the timer below zero, which stops the magnet
		// particle.
		magnetTime = 0f;
		magnetParticle.Stop();
		animationController.Defusing = false;
		animationController.Reset();
		splashParticleObject.SetActive(false);
	}

	public void StartEmpBombAnimation()
	{
		StartCoroutine(IE_EmpBombAnimation());
	}

	IEnumerator IE_EmpBombAnimation()
	{
		// The effect object is created once and reused. It is placed at the player, scaled up, and
		// hidden again after 1.5 seconds.
		if (empBombAnimationObject == null)
			empBombAnimationObject = Instantiate(empBombAnimationPrefab);
		empBombAnimationObject.transform.position = transform.position;
		empBombAnimationObject.SetActive(true);
		empBombAnimationObject.GetComponent<TweenScale>().PlayForward();
		Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Emp);
		yield return new WaitForSeconds(1.5f);
		empBombAnimationObject.SetActive(false);
	}

	/// <summary>
	/// Ends immortality 2.5 seconds after a hit and restores full _Blink and the start delay for
	/// the next hit.
	/// </summary>
	public IEnumerator IE_StopBlinking()
	{
		yield return new WaitForSeconds(2.5f);
		immortal = false;
		blinkingMaterial.SetFloat("_Blink", 1f);
		blinkDelay = 0.5f;
	}

	/// <summary>
	/// Runs every frame from Update. After the 0.5 second delay, actualBlink moves 25 percent of
	/// the way toward BlinkTo each frame until it is within 0.1, and then the target flips. Going
	/// from 1 toward 0 it reads 0.75, 0.56, 0.42 and so on, so the pulse speed depends on frame
	/// rate.
	/// </summary>
	public void Blink()
	{
		if (!GameStateManager.isPaused && immortal)
		{
			if (blinkDelay > 0f)
			{
				blinkDelay -= Time.deltaTime;
				return;
			}



			if (Mathf.Abs(actualBlink - BlinkTo) > 0.1)
			{
				actualBlink = Mathf.Lerp(actualBlink, BlinkTo, 0.25f);
				blinkingMaterial.SetFloat("_Blink", actualBlink);
			}
			else
			{
				if (BlinkTo == 0f)
				{
					BlinkTo = 1f;
				}
				else
				{
					BlinkTo = 0f;
				}
			}


		}
	}

	public void DropRewards()
	{
		dropRewardParticle.Play();
	}
}
