/*
 * Lets the player turn the gacha handle after a coin is inserted, and gives a prize after one full
 * clockwise turn. CoinInserted enables the handle collider and records the handle's screen centre.
 * A touch whose raycast hits starts rotation, and each move adds the clockwise change in finger
 * angle around that centre. At 360 degrees the GetPrize coroutine zooms the camera, drops a random
 * capsule holding a figure picked by PrizeManager, and passes the prize id to
 * GachaSceneController.PrizeGet.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GachaController : MonoBehaviour {
	GameObject _handle;

	public GameObject[] _capslePrefabs;

	public GameObject _handleCollider;
	public AudioSource _inserCoinSound;
	public GachaSceneController _sceneController;

	public Dish _dishCollider;

	public AudioSource[] _gachaSounds;


	/// <summary>
	/// Finger angle in degrees at the last accepted clockwise step.
	/// </summary>
	float _oldRotation;
	// How far counter-clockwise the finger is behind _oldRotation, followed move by move
	float _backRotation;
	//ハンドルの初期位置がゼロになる回転角度
	float _handleRotation;

	Vector2 _handleCenter = new Vector2();

	//現在の景品
	GameObject _currentCapsule;

	/// <summary>
	/// Stays DISABLE until CoinInserted, so touches before a coin is inserted do nothing here.
	/// </summary>
	GachaStatus _status = GachaStatus.DISABLE;

	void Start () {
		_handle = GameObject.Find("Handle");
		_handleCollider.SetActive(false);
	}

	public void CoinInserted () {
		_status = GachaStatus.IDLE;
		_handleCollider.gameObject.SetActive(true);
		_handleRotation = 0;

		// Projected to screen pixels so it matches the touch coordinates passed to GetAim.
		Vector3 mp = Camera.main.WorldToScreenPoint(_handle.transform.localPosition);
		_handleCenter.x = mp.x;
		_handleCenter.y = mp.y;

		_inserCoinSound.Play();
	}
	
	void Update () {
		if (_status == GachaStatus.IDLE) {
			GodPhase phase = GodTouch.GetPhase();
			Vector3 position = GodTouch.GetPosition();
			if (phase == GodPhase.Began) {
				Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
				RaycastHit hit;
				// Any raycast hit starts rotation; the object that was hit is not checked.
				if (Physics.Raycast(ray.origin, ray.direction, out hit)) {
					Vector2 mp = new Vector2();
					mp.x = position.x;
					mp.y = position.y;

					_oldRotation = GetAim(_handleCenter, mp);
					_backRotation = 0;
					_status = GachaStatus.HANDLE_ROTATING;
				}
			}
		}

		//ハンドルが衝突したオブジェクトによって回転中になる
		if (_status == GachaStatus.HANDLE_ROTATING) {
			GodPhase phase = GodTouch.GetPhase();
			Vector3 position = GodTouch.GetPosition();

			if (phase == GodPhase.Moved) {
				Vector2 mp = new Vector2();
				mp.x = position.x;
				mp.y = position.y;

				float newRotation = GetAim(_handleCenter, mp);

				// Clockwise motion lowers the atan2 angle, so old minus new is positive when the
				// finger turns the right way.
				float diffRotation = _oldRotation - newRotation;
				// More than half a turn back, the wrapped difference is no clockwise step.
				_backRotation += Mathf.DeltaAngle(_oldRotation + _backRotation, newRotation);
				// Example: from old 10, the finger moves counter-clockwise to 100, 170, then -160.
				// _backRotation reaches 190, so the raw difference of 170, which would look like a
				// clockwise step, is dropped.
				if (180 < _backRotation) {
					diffRotation = 0;
				}
				// Example of the wrap: old -170 and new 175 give -345, and adding 360 gives a 15
				// degree clockwise step.
				if (diffRotation < 0) {
					if (diffRotation < -180) {
						//0->359
						diffRotation += 360;
					} else {
						//数秒回転が反時計回りになる時がある
						diffRotation = 0;
					}
				}
				if (180 < diffRotation) {
					//359->0 この瞬間を見つけ出す
					diffRotation = 0;
				}

				//回っているときだけ回転の処理を行う
				if (0 < diffRotation) {
					// The first sound plays on any step taken from rotation 0 or below.
					if (_handleRotation <= 0) {
						_gachaSounds[0].Play();
					}

					// The second sound plays once, on the step that crosses the half turn.
					if (_handleRotation <= 180 && 180 < (_handleRotation + diffRotation)) {
						_gachaSounds[1].Play();
					}

					_handleRotation += diffRotation;
					_handle.transform.Rotate(new Vector3(0, 0, 1), -diffRotation);
					_oldRotation = newRotation;
					_backRotation = 0;

					//一回転したら景品獲得
					if (360 <= _handleRotation) {
						// Resetting the handle and setting DISABLE ignores further touches until
						// the next CoinInserted.
						_handle.transform.rotation = new Quaternion();
						_status = GachaStatus.DISABLE;
						_handleCollider.gameObject.SetActive(false);
						StartCoroutine("GetPrize");
					}
				}
			}
		}
	}

	/// <summary>
	/// Timed sequence: 0.2 s pause, camera zoom, 0.3 s, capsule spawn, 1.4 s for the capsule to
	/// fall and hit the dish, then the capsule is destroyed and the prize id handed on.
	/// </summary>
	IEnumerator GetPrize() {
		yield return new WaitForSeconds(0.2f);

		int capsuleIndex;

		_sceneController.ZoomToCapsule();

		yield return new WaitForSeconds(0.3f);

		//景品をインスタンス化する
		capsuleIndex = Random.Range(0, _capslePrefabs.Length);
		_currentCapsule = Instantiate (_capslePrefabs[capsuleIndex]);
		//trueでインスタンス化するとRotationがおかしくなるので以下で補正
		_currentCapsule.transform.localPosition = new Vector3 (1.48f, 0.95f, -2.79f);
		_currentCapsule.transform.localScale = new Vector3 (0.35f, 0.35f, 0.35f);
		int prizeID = PrizeManager.Instance.GetRandomPrize();
		GameObject prefab = PrizeManager.Instance.PrefabWithFigureID(prizeID);
		prefab.transform.parent = _currentCapsule.transform;
		Vector3 position = new Vector3();
		position.y = -0.7f;
		prefab.transform.localPosition = position;

		//皿のコライダーを動作可能にしてる間は音が鳴る
		_dishCollider._isEnabled = true;
		// Random tilt: x in whole degrees from 180 to 219 (the int Range excludes 220), y any
		// value from -20 to 40.
		_currentCapsule.transform.Rotate(new Vector3((int)Random.Range(180, 220), Random.Range(-20.0f, 40.0f), 0));

		yield return new WaitForSeconds(1.4f);

		//景品が消えて後処理
		Destroy(_currentCapsule);
		_currentCapsule = null;

		_sceneController.PrizeGet(prizeID);
	}

	float GetAim(Vector2 p1, Vector2 p2) {
		float dx = p2.x - p1.x;
		float dy = p2.y - p1.y;
		float rad = Mathf.Atan2(dy, dx);
		// Angle of p2 as seen from p1, from -180 to 180 degrees, measured counter-clockwise from
		// +x.
		return rad * Mathf.Rad2Deg;
	}
}

public enum GachaStatus { DISABLE, IDLE, HANDLE_ROTATING }
