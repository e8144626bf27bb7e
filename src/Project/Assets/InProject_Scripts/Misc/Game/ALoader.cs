/*
 * Runs a loading screen around an ILoad. Load shows the canvas, spins an indicator and starts the
 * load with three callbacks. When the new scene is in, the old active scene is unloaded. When
 * scene init finishes, the button unlocks. ConfirmLoad passes confirmation to the load. Static
 * events mirror each stage.
 */
using AlvaNex;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

namespace Game
{
	public class ALoader : MonoBehaviour
	{
		/// <summary>
		/// The empty delegates let Invoke run with no subscribers.
		/// </summary>
		public static event Action OnLoadStart = delegate { };
		public static event Action<string> OnLoadStatusChanged = delegate { };
		public static event Action OnLoadFinish = delegate { };
		public static event Action OnFinishButtonPressed = delegate { };

		[SerializeField] private Canvas _canvas;
		[SerializeField] private TextMeshProUGUI _status;
		[SerializeField] private RectTransform _rotatable;
		[SerializeField] private Button _confirmButton;

		private ILoad _currentLoad;

		private Scene _currentScene;

		public void Load(ILoad load)
		{
			OnLoadStart.Invoke();
			
			// Remembered so OnLoadFinishCallback can pick another active scene and unload this
			// one.
			_currentScene = SceneManager.GetActiveScene();
			
			_confirmButton.interactable = false;
			
			// Rotating to -359.9 with FastBeyond360 and infinite loops gives one continuous turn
			// every 2 seconds. OnSceneInitFinishCallback stops it with DOKill.
			_rotatable.DORotate(new Vector3(0, 0, -359.9f), 2, RotateMode.FastBeyond360).SetLoops(-1);
			
			_canvas.enabled = true; 
			_currentLoad = load;
			
			StartCoroutine(load.StartLoad(OnStatusChangeCallback, OnLoadFinishCallback, OnSceneInitFinishCallback));
		}

		private void OnSceneInitFinishCallback()
		{
			OnLoadFinish.Invoke();

			_status.text = "Click to begin";
			
			_confirmButton.interactable = true;
			
			_rotatable.DOKill();
			_rotatable.rotation = Quaternion.Euler(Vector3.zero);
		}

		private void OnStatusChangeCallback(string text)
		{
			OnLoadStatusChanged.Invoke(text);

			_status.text = text;
		}

		public void ConfirmLoad()
		{
			OnFinishButtonPressed.Invoke();
			
			_confirmButton.interactable = false;
			
			// _currentLoad is set by Load, so ConfirmLoad must follow a Load call.
			_currentLoad.ConfirmLoad();

			_canvas.enabled = false;
		}

		private void DelayedHideLoadCanvas()
		{
			_canvas.enabled = false;
		}

		private void OnLoadFinishCallback()
		{
			// Makes the first loaded scene other than the old one active before the old one is
			// unloaded.
			for (int i = 0; i < SceneManager.sceneCount; i++)
			{
				Scene scene = SceneManager.GetSceneAt(i);
				
				if(scene == _currentScene) continue;

				SceneManager.SetActiveScene(scene);
				
				break;
			}

			SceneManager.UnloadSceneAsync(_currentScene);
		}
	}
}
