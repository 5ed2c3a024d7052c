/*
 * Drives the in-level scene: it loads the current harbour's world prefab from Worlds/, parents it
 * here, and reports back through a stored callback once GameAssets has set it up. addAsset hands
 * an AssetsCompleteCallback to GameAssets.init, which calls onAssetsComplete, which calls the
 * stored loadCallback. currentAssetName is set only in addSceneAnimation, so a reload is skipped
 * only after that call has run; resetCurrentAssetName forces the next load. The feedback methods
 * tint the sky through GameAssets and reflectionBlend and send animation messages to the object
 * named Piet.
 */
using Boo.Lang;
using System;
using UnityEngine;

[Serializable]
public class Game : MonoBehaviour
{
	public ScreenManager screenManager;

	public GameObject gameHook;

	public Transform boxHolder;

	private int index;

	private GameObject bgAsset;

	private string currentAssetName;

	private GameAssets assets;

	private GameObject sceneAnimation;

	private bool setPietError;

	public SpriteRenderer reflectionBlend;

	[NonSerialized]
	private static Game defaultManager;

	private ICallable loadCallback;

	public Game()
	{
		setPietError = true;
	}

	/// <summary>
	/// Registers this scene's instance as the one GetInstance returns; a later Awake replaces it.
	/// </summary>
	public virtual void Awake()
	{
		defaultManager = this;
	}

	public static Game GetInstance()
	{
		// Unity's bool conversion is also false for a destroyed component, so a destroyed instance
		// is replaced by a new object holding a fresh Game.
		if (!defaultManager)
		{
			GameObject gameHolder = new GameObject("Game");
			defaultManager = (Game)gameHolder.AddComponent(typeof(Game));
		}
		return defaultManager;
	}

	public virtual void resetCurrentAssetName()
	{
		currentAssetName = "null";
	}

	public virtual void addAsset(ICallable callback)
	{
		// Any scene animation is destroyed first, whether or not the world is reloaded.
		removeSceneAnimation();
		if (screenManager.CurrentHarbour.assets.name != currentAssetName)
		{
			loadCallback = callback;
			clearAsset();
			// The prefab path is the harbour's asset name under Worlds/; the old prefab was
			// cleared just before, so only one world is parented here.
			bgAsset = Utils.GetGameObject(Boo.Lang.Runtime.RuntimeServices.op_Addition("Worlds/", screenManager.CurrentHarbour.assets.name));
			bgAsset.transform.SetParent(gameObject.transform);
			assets = bgAsset.GetComponent<GameAssets>();
			assets.init(screenManager.CurrentHarbour, new AssetsCompleteCallback(this));
		}
		else
		{
			loadCallback.Call(new object[0]);
		}
	}

	public virtual void onAssetsComplete()
	{
		loadCallback.Call(new object[0]);
	}

	public virtual void addSceneAnimation()
	{
		currentAssetName = screenManager.CurrentHarbour.assets.name;
		if (!string.IsNullOrEmpty(screenManager.CurrentLevel.anim))
		{
			sceneAnimation = Utils.GetGameObject(Boo.Lang.Runtime.RuntimeServices.op_Addition("Animations/", screenManager.CurrentLevel.anim.ToLower()));
			sceneAnimation.transform.SetParent(screenManager.game.gameObject.transform);
		}
	}

	public virtual void removeSceneAnimation()
	{
		if (sceneAnimation)
		{
			UnityEngine.Object.Destroy(sceneAnimation);
		}
	}

	public virtual void letsDance()
	{
		if (GameObject.Find("Piet"))
		{
			GameObject.Find("Piet").GetComponent("Piet").SendMessage("letsDance");
		}
	}

	public virtual void resetPiet()
	{
		if (GameObject.Find("Piet"))
		{
			GameObject.Find("Piet").GetComponent("Piet").SendMessage("resetAnimation");
		}
	}

	public virtual void playInsertAnim()
	{
		if (GameObject.Find("Piet"))
		{
			GameObject.Find("Piet").GetComponent("Piet").SendMessage("playInsertAnim");
		}
	}

	public virtual void setErrorReaction(int charge, int task)
	{
		if (GameObject.Find("Piet"))
		{
			// Equal values fall to the else branch: charge 5 and task 3 send minCharge, while 3
			// and 3 send maxCharge.
			if (charge > task)
			{
				GameObject.Find("Piet").GetComponent("Piet").SendMessage("minCharge");
			}
			else
			{
				GameObject.Find("Piet").GetComponent("Piet").SendMessage("maxCharge");
			}
		}
	}

	public virtual void setChargeOK()
	{
		GameObject.Find("Piet").GetComponent("Piet").SendMessage("setChargeOK");
	}

	public virtual void setError(int charge, int task)
	{
		if (assets)
		{
			assets.setError();
		}
		reflectionBlend.color = Utils.getColor(screenManager.CurrentHarbour.colorTheme, "errorSkyColor");
		setErrorReaction(charge, task);
	}

	public virtual void setCorrect()
	{
		if (assets)
		{
			assets.setCorrect();
		}
		GameObject.Find("Piet").GetComponent("Piet").SendMessage("setChargeOK");
		reflectionBlend.color = Utils.getColor(screenManager.CurrentHarbour.colorTheme, "correctSkyColor");
		setPietError = true;
	}

	public virtual void resetSky()
	{
		if (assets)
		{
			assets.resetSky();
		}
		reflectionBlend.color = Utils.getColor(screenManager.CurrentHarbour.colorTheme, "skyColor");
		setPietError = true;
		GameObject.Find("Piet").GetComponent("Piet").SendMessage("resetIdle");
	}

	public virtual void clearAsset()
	{
		if (bgAsset != null)
		{
			UnityEngine.Object.Destroy(bgAsset);
			bgAsset = null;
		}
	}

	public virtual void clearGame()
	{
		// Children carrying StaticGameObject survive; Unity defers Destroy to the end of the
		// frame, so destroying children inside this loop does not disturb the iteration.
		foreach (Transform child in transform)
		{
			StaticGameObject staticObject = child.GetComponent<StaticGameObject>();
			if (!staticObject)
			{
				UnityEngine.Object.Destroy(child.gameObject);
			}
		}
	}

	/// <summary>
	/// Wraps the owning Game as an ICallable so GameAssets.init can report completion; any call,
	/// whatever its arguments, runs onAssetsComplete.
	/// </summary>
	private sealed class AssetsCompleteCallback : ICallable
	{
		private readonly Game owner;

		public AssetsCompleteCallback(Game owner)
		{
			this.owner = owner;
		}

		public object Call(object[] args)
		{
			owner.onAssetsComplete();
			return null;
		}
	}
}
