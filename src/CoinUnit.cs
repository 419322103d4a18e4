/*
 * Keeps a saved stock of coins, refills it over real time, and lets the player drag one coin from
 * the row into the gacha machine. Awake reads the saved count. CheckCoinTimer runs on enable and
 * about once a second while idle; it adds one coin per 900 seconds since the saved time, capped at
 * _maxCoinNum, and saves the count and time again. Update moves through a drag state machine:
 * IDLE, then DRAG_INSIDE on a touch over a coin, DRAG_OUTSIDE once the finger leaves the unit, and
 * DISABLE when a raycast hits the insert collider. That last step spends the coin and notifies the
 * scene and gacha controllers; GachaSceneController later sets the status back to IDLE.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class CoinUnit : MonoBehaviour {
	/// <summary>
	/// Width of the hit band around each coin's x position, in local units; a touch within 25 on
	/// either side of a coin's centre picks that coin.
	/// </summary>
	private const float COIN_SIZE = 50.0f;

	/// <summary>
	/// Public because GachaSceneController reads it to decide when to request or offer an ad.
	/// </summary>
	public int _numOfCoin;

	//ガチャで使うオブジェクトたち
	public GachaSceneController _sceneController;
	GachaController _gachaController;

	public CoinUnitStatus _status;

	/// <summary>
	/// Needs at least _maxCoinNum entries, because CheckCoinTimer and MaximizeCoins index slots 0
	/// to _maxCoinNum - 1.
	/// </summary>
	public Coin[] _coinSprites;
	/// <summary>
	/// One image that follows the finger during a drag while the picked slot is hidden.
	/// </summary>
	public Image _coinForDragg;
	/// <summary>
	/// Enabled only while a coin is dragged outside the unit, so the insertion raycast can hit it.
	/// </summary>
	public GameObject _coinInsertCollider;
	
	public CoinTimer _coinTimer;
	public TextMeshProUGUI _tapHereLabel;


	//PlayerPrefs のキー
	private const string COIN_KEY = "dXght1b8sx";
	private const string DATE_KEY = "m0S8kX3tZLh";


	//コインが増える間隔：900秒
	private const long GET_COIN_TIMEINTERVAL = 900L;
	//広告の間隔: 7200秒
	private const long REWARDAD_TIMEINTERVAL = 7200L;


	//ドラッグするときに使う
	int _targetCoinIndex;

	//コインが入っているエリアの大きさ
	float _coinUnitWidth;
	float _coinUnitHeight;

	//コイン最大数
	public int _maxCoinNum = 5;

	/// <summary>
	/// Starts at 10, so the first idle frame without a touch runs CheckCoinTimer at once instead of
	/// waiting a second.
	/// </summary>
	float _coinCheckTimer = 10.0f;

	void Awake () {
		//PlayerPrefsから保有コイン数を取得
		_numOfCoin = ObscuredPrefs.GetInt(COIN_KEY);

		// IsMouseInsideCoinUnit treats the unit as a box of this size centred on its local origin.
		RectTransform rt = GetComponent<RectTransform>();
		_coinUnitWidth = rt.sizeDelta.x;
		_coinUnitHeight = rt.sizeDelta.y;
	}
	
	void Start () {
		_coinForDragg.gameObject.SetActive(false);
		GameObject gacha = GameObject.Find("Gacha");
		_gachaController = gacha.GetComponent<GachaController>();

		// The timer counts up through one refill interval of 900 seconds.
		_coinTimer.MAX_VALUE = (int)GET_COIN_TIMEINTERVAL;
	}

	void OnEnable () {
		// Credits coins for time that passed while the unit was inactive.
		CheckCoinTimer();
	}
	
	void Update () {
		GodPhase phase = GodTouch.GetPhase();
		Vector3 position = GodTouch.GetPosition();
		// Touch positions are turned into this unit's local space so they match PositionAtCoinIndex
		// and the size from Awake.
		position = this.transform.InverseTransformPoint (position);

		_coinCheckTimer += Time.deltaTime;

		if (_status == CoinUnitStatus.IDLE) {
			//掴んでドラッグ
			if (phase == GodPhase.Began) {
				
				if (IsMouseInsideCoinUnit(position)) {
					if (0 < _numOfCoin) {
						// Returns -1 when the touch falls outside every coin's band, and then
						// nothing is picked up.
						_targetCoinIndex = CoinIndexAtMousePosition(position);
						if (0 <= _targetCoinIndex) {
							_coinSprites[_targetCoinIndex].gameObject.SetActive(false);
							_status = CoinUnitStatus.DRAG_INSIDE;
							
							_coinForDragg.gameObject.SetActive(true);
							_coinForDragg.gameObject.transform.localPosition = position;
							
							// The timer and label stay hidden during the drag and come back on the
							// next CheckCoinTimer.
							_coinTimer.gameObject.SetActive(false);
							_tapHereLabel.gameObject.SetActive(false);
						}
					} else {
						//コインがなかったら何もできない
						if(IsEnableRewardAd()) {
							//広告が使える
							_sceneController.ConfirmWatchAd();
						}
						else {
							//広告の待ち時間が過ぎていない
							_sceneController.ShowRewardAdTimeintervalAlert();
						}
					}
				}
				
			} else if(1.0f <= _coinCheckTimer) {
				// Polled only in idle frames that do not begin a touch.
				CheckCoinTimer();
				_coinCheckTimer = 0;
			}
		}

		//ドラッグ中座標更新
		if (_status == CoinUnitStatus.DRAG_INSIDE && phase == GodPhase.Moved) {
			_coinForDragg.gameObject.transform.localPosition = position;

			//コインユニットの外に出た
			if (IsMouseInsideCoinUnit(position) == false) {
				// The coins right of the picked one slide one slot left to close the gap, and the
				// last occupied slot is hidden. Example: with 4 coins, picking index 1 makes slots
				// 1 and 2 tween in from the positions of 2 and 3, and slot 3 is hidden. Picking
				// the last coin moves nothing.
				if (_targetCoinIndex < _numOfCoin - 1) {
					for(int i = _targetCoinIndex; i < _numOfCoin - 1; i++) {
						_coinSprites[i].gameObject.SetActive(true);
						_coinSprites[i].gameObject.transform.localPosition = PositionAtCoinIndex(i+1);
						_coinSprites[i].MoveTo(PositionAtCoinIndex(i), 0.2f);
					}
					_coinSprites[_numOfCoin - 1].gameObject.SetActive(false);
				}
					
					
				_status = CoinUnitStatus.DRAG_OUTSIDE;
				//ガチャ側のコライダーをONにする
				_coinInsertCollider.SetActive(true);
			}
		}

		//ドラッグしてガチャに挿入
		if (_status == CoinUnitStatus.DRAG_OUTSIDE && phase == GodPhase.Moved) {
			_coinForDragg.gameObject.transform.localPosition = position;
			//ドラッグ中のコインがガチャに当たっているかチェック
			// The raycast uses the screen mouse position, not the local position used for the drag
			// sprite.
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(ray.origin, ray.direction, out hit)) {
				// Only a hit on an object named exactly CoinInsertCollider counts as an insertion.
				if (hit.collider.gameObject.transform.name == "CoinInsertCollider") {
					// DISABLE blocks further drags until GachaSceneController.OKButtonTapped sets
					// IDLE again.
					_status = CoinUnitStatus.DISABLE;
					_coinForDragg.gameObject.SetActive(false);
					//ガチャ側のコライダーをOFFにする
					_coinInsertCollider.SetActive(false);
					// The count drops before the controllers are told, so
					// GachaSceneController.CoinInserted sees 0 when the last coin is spent.
					_numOfCoin--;
					_sceneController.CoinInserted ();
					_gachaController.CoinInserted();
					SaveCoinNum(_numOfCoin);
				}
			} 
		}

		//mouseUpされたとき
		if (phase == GodPhase.Ended) {
			// Released inside the unit: the coin tweens back to its own slot from the release
			// point over 0.2 s.
			if (_status == CoinUnitStatus.DRAG_INSIDE) {
				_status = CoinUnitStatus.IDLE;
				_coinForDragg.gameObject.SetActive(false);
				
				_coinSprites[_targetCoinIndex].gameObject.SetActive(true);
				_coinSprites[_targetCoinIndex].gameObject.transform.localPosition = position;
				_coinSprites[_targetCoinIndex].MoveTo(PositionAtCoinIndex(_targetCoinIndex), 0.2f);
			}

			// Released outside without an insertion: the row is already compacted, so the coin
			// returns to the last occupied slot, _numOfCoin - 1, not to its original index.
			if (_status == CoinUnitStatus.DRAG_OUTSIDE) {
				_status = CoinUnitStatus.IDLE;
				_coinForDragg.gameObject.SetActive(false);
				
				_coinSprites[_numOfCoin - 1].gameObject.SetActive(true);
				_coinSprites[_numOfCoin - 1].gameObject.transform.localPosition = position;
				_coinSprites[_numOfCoin - 1].MoveTo(PositionAtCoinIndex(_numOfCoin - 1), 0.2f);
			}
		}
	}

	//マウスカーソル位置に最もちかいコインができるだけユニットの真ん中に入る
	int CoinIndexAtMousePosition (Vector3 mouseP) {
		// Each coin has a 50-wide band around its x, and y is not checked. Where bands touch, the
		// loop keeps the higher index.
		int index = -1;
		if (0 < _numOfCoin) {
			for (int i = 0; i < _numOfCoin; i++)
			{
				float left = PositionXatCoinIndex(i) - (COIN_SIZE / 2);
				if (left <= mouseP.x && mouseP.x <= left + COIN_SIZE) {
					index = i;
				}
			}
		}
		return index;
	}

	Vector3 PositionAtCoinIndex (int coinIndex) {
		// Only x is set, so every coin and the timer sit on the unit's horizontal centre line.
		Vector3 pos = new Vector3();
		pos.x = PositionXatCoinIndex(coinIndex);
		return pos;
	}
	
	float PositionXatCoinIndex (int coinIndex) {
		// Spreads _maxCoinNum slots evenly over 200 units starting at -98, which needs _maxCoinNum
		// of 2 or more. With 5: spacing 50, so index 0 is at -98, 2 at 2 and 4 at 102; index 5,
		// used for the timer, is at 152.
		return 2.0f + (200.0f / (_maxCoinNum - 1)) * coinIndex - 100;
	}

	//指定した座標がコインが入っているエリア内か
	bool IsMouseInsideCoinUnit (Vector3 mouseP) {
		// Shifts the centred point so the box runs from 0 to width and 0 to height, and edges
		// count as inside. Example: with width 300, x = -150 becomes 0, which is inside.
		mouseP.x += _coinUnitWidth / 2.0f;
		mouseP.y += _coinUnitHeight / 2.0f;
		if ((0 <= mouseP.x && mouseP.x <= _coinUnitWidth) && (0 <= mouseP.y && mouseP.y <= _coinUnitHeight)) {
			return true;
		} 
		return false;
	}

	public void CheckCoinTimer () {
		//前回コインを増やした時と比べてどれだけ時間がたったか調べる
		long latestCoinGetTime = LatestCoinGetTime(); 
		long realTime = LongValueWithCurrentTime();
		long pastTime	= realTime - latestCoinGetTime;
		// Whole 900-second intervals since the saved time. Example: 2000 s past gives 2 coins with
		// 200 s left over.
		long addCoins = pastTime / GET_COIN_TIMEINTERVAL; //増えるコイン

		// Capping first also keeps the value small enough for Convert.ToInt32.
		if (_maxCoinNum < addCoins) {
			addCoins = _maxCoinNum;
		}

		if (0 < addCoins) {
			//コイン数を増やす
			_numOfCoin += System.Convert.ToInt32(addCoins);
			if (_maxCoinNum < _numOfCoin) {
				//最大コイン数を超えないように調整
				_numOfCoin = _maxCoinNum;
			}

			// After adding, the saved time becomes now minus the leftover seconds, so progress
			// toward the next coin carries over; at the cap the leftover is dropped. Example: 2000
			// s past with room left stores now - 200.
			print("===============================");
			print("経過時間: " + pastTime);
			print("増えたコインの枚数: " + addCoins);
			print("あまり時間: " + (pastTime % GET_COIN_TIMEINTERVAL)); 
			
			//データ保存
			SaveCoinNum(_numOfCoin);
			//コイン取得時間更新
			if (_numOfCoin == _maxCoinNum) {
				//最大数になったらあまり時間は無視（0）
				UpdateLatestCoinGetTime(0);
				print("最大数のためあまり時間を無視");
			} else {
				//あまり時間を考慮してアップデート
				UpdateLatestCoinGetTime(pastTime % GET_COIN_TIMEINTERVAL);
				print("あまり時間を考慮してアップデート");
			}
		}

		//コインが最大数に達していなかったらタイマーを動かす
		_coinTimer.gameObject.SetActive(_numOfCoin < _maxCoinNum);

		// The tap-here label shows only with zero coins, when a tap on the unit offers the ad.
		_tapHereLabel.gameObject.SetActive(_numOfCoin == 0);

		//保有するだけのコインを表示
		for (int i = 0; i < _maxCoinNum; i++) {
			// Slots at or above the count are hidden.
			_coinSprites[i].gameObject.SetActive(i < _numOfCoin);
		}

		if (_numOfCoin == _maxCoinNum) {
			//コインが最大数ならタイマーを消す
			_coinTimer.gameObject.SetActive(false);
		} else {
			_coinTimer.gameObject.SetActive (true);
			//最新のコインを獲得した時間から現在までの時間を計算する()
			_coinTimer._currentValue = (int)(pastTime % GET_COIN_TIMEINTERVAL);
			_coinTimer.UpdateUI();

			// The timer sits in the first empty slot, at index _numOfCoin.
			_coinTimer.gameObject.transform.localPosition = PositionAtCoinIndex(_numOfCoin);
		}
	}

	long LongValueWithCurrentTime()
	{
		// Whole seconds on the device's local clock; every stored time in this class uses this
		// unit.
		return DateTime.Now.Ticks / TimeSpan.TicksPerSecond;
	}

	//最後にコインを取得した時間を秒で返す
	long LatestCoinGetTime() {
		return ObscuredPrefs.GetLong(DATE_KEY);
	}

	void UpdateLatestCoinGetTime(long pastSecond) {
		// Stores the moment the current interval effectively began.
		long newTime = LongValueWithCurrentTime() - pastSecond;
		ObscuredPrefs.SetLong(DATE_KEY, newTime);
	}

	//コインの枚数を保存
	void SaveCoinNum (int numOfCoin) {
		ObscuredPrefs.SetInt (COIN_KEY, numOfCoin);
	}

	//すぐにコインを最大枚数にする
	public void MaximizeCoins () {
		// Called by GachaSceneController.PayReward; fills the coins to the cap and restarts the
		// refill clock from now.
		_numOfCoin = _maxCoinNum;
		SaveCoinNum(_numOfCoin);
		UpdateLatestCoinGetTime(0);
		for (int i = 0; i < _maxCoinNum; i++) {
			_coinSprites[i].gameObject.SetActive(i < _numOfCoin);
		}
	}
	
	//リワード広告の時間を更新する（コインと別で管理）
	public void UpdateLatestRewardAdTime() {
		long newTime = LongValueWithCurrentTime();
		// The ad time uses its own key, separate from the coin refill time.
		ObscuredPrefs.SetLong("RewardAdTime", newTime);
	}

	public bool IsEnableRewardAd() {
		long latestRewardAdTime = ObscuredPrefs.GetLong("RewardAdTime");
		long realTime = LongValueWithCurrentTime();
		long pastTime	= realTime - latestRewardAdTime;

		// Allowed only when strictly more than 7200 s (2 hours) have passed; exactly 7200 s is
		// still too soon.
		return REWARDAD_TIMEINTERVAL < pastTime;
	}
}

/// <summary>
/// DISABLE lasts from coin insertion until the prize screen's OK button.
/// </summary>
public enum CoinUnitStatus { IDLE, DRAG_INSIDE, DRAG_OUTSIDE, DISABLE }
