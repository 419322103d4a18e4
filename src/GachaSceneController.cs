/*
 * Runs the gacha screen: title and gacha canvases, camera moves through iTween, the prize display
 * and the reward-ad dialogs. CoinUnit calls CoinInserted when a coin is spent, GachaController
 * calls ZoomToCapsule and then PrizeGet, and OKButtonTapped restores the machine and sets CoinUnit
 * back to IDLE. While a prize figure is shown, Update spins it until a touch on the figure area
 * switches to drag rotation. Once the player accepts an ad, Update polls AdManager every frame
 * until the video can be shown or the request fails.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GachaSceneController : MonoBehaviour {
	public GameObject _mainCamera;
	public Transform _cameraTransform;

	public CoinUnit _coinUnit;
	public Button _gachaButton;
	public Button _collectionButton;
	public Button _backButton;
	public Button _okButton;

	public Canvas _canvasForTitle;
	public Canvas _canvasForGacha;
	public Canvas _canvasForFigure;

	public TextMeshProUGUI _figureText;
	public GameObject _newIcon;

	GameObject _gacha;
	GameObject _handle;

	//現在手にしている景品
	GameObject _currentFigure;

	//回転計算用コンポーネント
	Vector2	sPos;
	/// <summary>
	/// The touch position and rotation saved at touch-down; each drag frame rotates from these, not
	/// from the previous frame.
	/// </summary>
	Quaternion	sRot;
	float	tx;
	float	ty;
	bool	_autoFigureRotate;
	bool	_isFigureRotating;

	/// <summary>
	/// Set by the dialog callback, and cleared once the ad is shown or the request fails.
	/// </summary>
	bool _isUserAcceptWatchAd;

	void Start () {
		_gacha = GameObject.Find("Gacha");
		_handle = GameObject.Find("Handle");

		AdManager adManager = AdManager.Instance;
		// AdManager may be absent; when present it gets a reference to this controller and a video
		// is requested ahead of need.
		if (adManager != null) {
			adManager._gachaSceneController = this;
			adManager.RequestRewardBasedVideo();
		}
	}
	
	void Update () {
		if (_currentFigure != null) {
			GodPhase phase = GodTouch.GetPhase();
			Vector3 position = GodTouch.GetPosition();
			if (phase == GodPhase.Began) {
			} else if (phase == GodPhase.Moved && _isFigureRotating) {
				float W = Screen.width;
				float H = Screen.height;
				
				// Drag is scaled by screen size: a full-width drag gives tx = 1, a 90 degree turn
				// about world y (negative for a rightward drag); a full-height drag turns 90
				// degrees about world x.
				tx = (position.x - sPos.x)/W;
				ty = (position.y - sPos.y)/H;
				
				_currentFigure.transform.rotation = sRot;  // 現在の傾き=保存値にする
				_currentFigure.transform.Rotate(new Vector3(90.0f*ty, -90.0f*tx , 0), Space.World);
			}

			// A fixed 0.5 degrees per frame, so the spin speed follows the frame rate.
			if (_autoFigureRotate) {
				_currentFigure.transform.Rotate (0, -0.5f, 0, Space.Self);
			}
		}

		if (_isUserAcceptWatchAd) {
			AdManager adManager = AdManager.Instance;
			// Shows the video if it is loaded. Otherwise acts on the manager's status: requests
			// again when idle, gives up and resets on failure, shows on success, and waits while a
			// request is in progress.
			if (adManager.IsLoadedRewardBasedVideo()) {
				adManager.ShowRewardBasedVideo();
				_isUserAcceptWatchAd = false;
			} else {
				switch (adManager._status) {
					case AdManagerStatus.idle:
						adManager.RequestRewardBasedVideo();
						break;
					case AdManagerStatus.requestFailed:
						adManager._status = AdManagerStatus.idle;
						_isUserAcceptWatchAd = false;
						break;
					case AdManagerStatus.requestSuccess:
						adManager.ShowRewardBasedVideo();
						_isUserAcceptWatchAd = false;
						break;
					case AdManagerStatus.requesting:
						break;
				}
			}
		}
		
	}



	/// <summary>
	/// Only the disabled colour's alpha changes, so the effect shows while the button is not
	/// interactable; a child TextMeshPro label, if any, gets the same alpha.
	/// </summary>
	void SetButtonOpacity(Button button, float opacity) {
		ColorBlock colorBlock = button.colors;
		colorBlock.disabledColor = new Color(colorBlock.disabledColor.r, colorBlock.disabledColor.g, colorBlock.disabledColor.b, opacity);
		button.colors = colorBlock;

		//ボタン子オブジェクトにTextMeshProのコンポーネントがついているか
		TextMeshProUGUI childText = button.gameObject.GetComponentInChildren<TextMeshProUGUI>();
		if (childText != null) {
			Color childTextColor = childText.color;
			childTextColor.a = opacity;
			childText.color = childTextColor;
		}
	}

	//ガチャを回せるように部品を制御
	public void CoinInserted() {
		// Back stays blocked while a coin is in play, until OKButtonTapped enables it again.
		_backButton.interactable = false;
		SetButtonOpacity(_backButton, 0.5f);

		//コインを使い切ったので
		if (_coinUnit._numOfCoin == 0) {
			//新しい広告を用意する
			AdManager adManager = AdManager.Instance;
			// CoinUnit lowers the count before calling here, so 0 means the last coin was just
			// spent and an ad is loaded in advance.
			if (adManager != null) {
				adManager.RequestRewardBasedVideo();
			}
		}
		
		iTween.MoveTo(_mainCamera, iTween.Hash("time", 1.0f, "x", 0, "y", 1.38f, "z", -7.8f));
	}

	//景品をゲット
	public void PrizeGet (int prizeID) {
		PrizeManager manager = PrizeManager.Instance;
		// The figure from PrizeManager is placed in front of the reset camera at 7x scale, tilted
		// -4 degrees about x.
		_currentFigure = manager.PrefabWithFigureID(prizeID);

		_mainCamera.transform.position = new Vector3 (0.0f, 1.3f, -9.43f);

		_currentFigure.transform.position = new Vector3(0, 0.44f, 0.3f);
		_currentFigure.transform.localScale = new Vector3(7, 7, 7);
		_currentFigure.transform.rotation = Quaternion.Euler(-4, 0, 0);
		//抽出した景品の名前を表示
		_canvasForFigure.gameObject.SetActive(true);

		PrizeSection pSection = manager.ConvertPrizeIDtoSection(prizeID);
		int pIndex = manager.ConvertPrizeIDtoIndex(prizeID);
		// Every system language other than Japanese gets the English text.
		if (Application.systemLanguage != SystemLanguage.Japanese)
			_figureText.text = "You get a " + manager.LabelOfSection(pSection) + " \n\"" + manager.NameOfPrize(pSection, pIndex) + "\"";
		else
			_figureText.text = manager.LabelOfSection(pSection) + " “" + manager.NameOfPrize(pSection, pIndex) + "”\nをゲットしました。";
		_canvasForGacha.gameObject.SetActive(false);
		_gacha.SetActive(false);
		_handle.SetActive(false);
		// The new icon shows when PrizeManager reports a count of exactly 1 for this id.
		_newIcon.SetActive(PrizeManager.Instance.NumberOfPrizeWithID(prizeID) == 1);
		// The figure auto-spins until FigureAreaTouchDown switches to drag rotation.
		_autoFigureRotate = true;
		_isFigureRotating = false;
	}

	public void ZoomToCapsule () {
		iTween.MoveTo (_mainCamera, iTween.Hash ("time", 1.0f, "x", 1.05f, "y", 0.84f, "z", -6.95f));
	}

	void MoveToGachaScene () {
		_canvasForTitle.gameObject.SetActive(false);
		_canvasForGacha.gameObject.SetActive(true);
		
		_mainCamera.transform.position = new Vector3 (0.0f, 1.3f, -9.43f);
	}

	public void GachaButtonTapped () {
		//秘密の部屋に向かってカメラを動かす
		iTween.MoveTo (_mainCamera, iTween.Hash ("time", 1.0f, "x", 0, "y", 1.3f, "z", -9.43f));
		CanvasFader cf1 = _canvasForTitle.GetComponent<CanvasFader>();
		cf1.fadeOut(0.6f);
		// The gacha canvas is activated before its fade-in starts; the title canvas fades out over
		// the same 0.6 s.
		_canvasForGacha.gameObject.SetActive(true);
		CanvasFader cf2 = _canvasForGacha.GetComponent<CanvasFader>();
		cf2.fadeIn(0.6f);
	}

	public void OKButtonTapped () {
		// Undoes the hiding done in PrizeGet. Setting CoinUnit back to IDLE is what lets a coin be
		// dragged again after DISABLE.
		Destroy(_currentFigure);
		_canvasForGacha.gameObject.SetActive(true);
		_gacha.SetActive(true);
		_handle.SetActive(true);
		_canvasForFigure.gameObject.SetActive(false);
		_coinUnit._status = CoinUnitStatus.IDLE;

		_backButton.interactable = true;
		SetButtonOpacity(_backButton, 1);

		//コインを使い切っていて広告の待ち時間が過ぎていたら広告の確認を出す
		if (_coinUnit._numOfCoin == 0 && _coinUnit.IsEnableRewardAd()) {
			// The ad offer appears 0.5 s later when no coins remain and the 2-hour wait is over.
			StartCoroutine("ShowWatchAdCoroutine");
		}
	}

	public void BackButtonTapped () {
		iTween.MoveTo (_mainCamera, iTween.Hash ("time", 1.0f, "x", 0, "y", 3.64f, "z", -15.69f));
		//トップ画像を表示
		_canvasForTitle.gameObject.SetActive(true);
		CanvasFader cf1 = _canvasForTitle.GetComponent<CanvasFader>();
		cf1.fadeIn(0.6f);
		CanvasFader cf2 = _canvasForGacha.GetComponent<CanvasFader>();
		cf2.fadeOut(0.6f);
	}

	public void CollectionButtonTapped () {
		CollectionManager.Instance.StartCollectionScene();

		AdManager adManager = AdManager.Instance;
		if (adManager != null) {
			// The ad manager's back reference is cleared when leaving for the collection scene.
			adManager._gachaSceneController = null;
		}
	}

	public void InfoButtonTapped() {
		FadeManager.Instance.LoadScene("InfoScene", 0.5f);
	}

	//フィギュア領域を指が触れたら回転をコントロールできるようになる
	public void FigureAreaTouchDown () {
		GodPhase phase = GodTouch.GetPhase();
		Vector3 position = GodTouch.GetPosition();
		// Only a Began phase starts drag rotation; it saves the start state and stops the
		// auto-spin for the rest of this prize display.
		if (phase == GodPhase.Began) {
			sPos = position;
			sRot = _currentFigure.transform.rotation;
			_autoFigureRotate = false;
			_isFigureRotating = true;
		}
	}
	public void FigureAreaTouchUp () {
		_isFigureRotating = false;
	}

	IEnumerator ShowWatchAdCoroutine() {
		yield return new WaitForSeconds(0.5f);
		ConfirmWatchAd();
	}

	//コインを使い切っていて待ち時間が過ぎていたら広告を見てコインをもらえるかどうか問う
	public void ConfirmWatchAd() {
		var dialog = DialogManager.Instance;
		string[] buttonLabels = new string[] {"Watch Ad", "Close"};
		string[] messages = new string[] {"You have no coins.", "You can get a free coin every 15 minutes. But you can get 5 coins now if you watch Ad."};
		if (Application.systemLanguage == SystemLanguage.Japanese) {
			buttonLabels[0] = "広告を見る";
			buttonLabels[1] = "閉じる";
			messages[0] = "コインがありません。";
			messages[1] = "コインは15分に1枚追加されますが、広告を見ればすぐに5枚もらうことができます。広告を表示しますか？";
		}
		// The third label is empty for this two-button dialog.
		dialog.SetLabel(buttonLabels[0], buttonLabels[1], string.Empty);
		dialog.ShowSelectDialog(messages[0], messages[1],
			result => { 
				// The result comes later from the dialog; only Watch Ad (true) turns on the
				// polling in Update.
				if(result) {
					//広告を見るをタップしたのでロードされ次第表示できるようにする
					_isUserAcceptWatchAd = true;
				}
			});
	}

	public void PayReward() {
		// Saving the ad time here starts the 2-hour wait checked by IsEnableRewardAd.
		_coinUnit.UpdateLatestRewardAdTime();
		_coinUnit.MaximizeCoins();
	}

	public void RewardClosed () {
		//初回のみ閉じた後に広告表示の制限を説明するアラートを表示する
		if (PlayerPrefs.GetInt ("IsFirstAdClosed", 1) == 1) {
			ShowRewardAdTimeintervalAlert();
			PlayerPrefs.SetInt("IsFirstAdClosed", 0);
		}
	}

	public void ShowRewardAdTimeintervalAlert() {
		var dialog = DialogManager.Instance;
		string[] buttonLabels = new string[] {"OK"};
		string[] messages = new string[] {"About Reward Ad.", "You can only see Ads once per 2 hours."};
		if (Application.systemLanguage == SystemLanguage.Japanese) {
			messages[0] = "広告について";
			messages[1] = "遊びすぎて怒られないよう、広告の視聴は2時間に1回までに制限されています。2時間経てばコインが無くなる度に見ることができます。";
		}
		// The single OK label is passed for all three button slots.
		dialog.SetLabel(buttonLabels[0], buttonLabels[0], buttonLabels[0]);
		dialog.ShowSubmitDialog(messages[0], messages[1],
		result => {
		});
	}
}
