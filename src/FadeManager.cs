// Transition Manager

using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FadeManager : MonoBehaviour {
	/// <summary>
	/// Drawn above canvases with a lower sorting order, so the black overlay covers the scene's UI.
	/// </summary>
	private const int		CANVAS_SORTING_ORDER = 999;
	
	// 状態
	private enum FadeState
	{
		NONE,		// なし
		FADE_IN,	// フェードイン
		FADE_OUT	// フェードアウト
	}
	
	
	private GameObject _fadeCanvas;
	private Image _fadeImg;
	private FadeState _fadeState;
	
	public float _fadeDuration = 1.0f;	// かかる時間
	private float _alphaValue;	// α値
	private string _sceneName;	// フェードアウト後に読み込むシーン名

	// シングルトン
	private static FadeManager instance = null;
	public static FadeManager Instance { get { return instance; } }

	/// <summary>
	/// Starting with an empty lambda means invoking the event never fails for lack of subscribers;
	/// OnFadeFinished is added in Awake.
	/// </summary>
	public event Action FadeFinishedMethod = () => { };

	// 初期化
	void Awake()
	{
		// 最初のインスタンスだけを残し、シーンの遷移で破棄されないようにする
		if( instance != null )
		{
			// Only the first instance survives; Destroy(this) removes only this component, not its
			// GameObject.
			Destroy( this );
			return;
		}
		instance = this;
		// The object is kept across scene loads so the fade-in started in OnFadeFinished can
		// continue in the new scene.
		DontDestroyOnLoad( this );
		FadeFinishedMethod += OnFadeFinished;

		// 生成済みのCanvas/Imageを全消去
		if( _fadeImg != null )
		{
			Destroy( _fadeImg.gameObject );
			_fadeImg = null;
		}
		if( _fadeCanvas != null )
		{
			Destroy( _fadeCanvas );
			_fadeCanvas = null;
		}

		_alphaValue = 0.0f;
		_fadeState = FadeState.NONE;	// 状態の初期化
		
		// フェード用のCanvas, Imageを生成
		_fadeCanvas = new GameObject( "FadeCanvas" );
		// Parenting to this object keeps the canvas alive across scene loads along with it.
		_fadeCanvas.transform.SetParent( transform );
		Canvas cv = _fadeCanvas.AddComponent<Canvas>();
		cv.renderMode = RenderMode.ScreenSpaceOverlay;
		cv.sortingOrder = CANVAS_SORTING_ORDER;
		// With a raycaster, the full-screen image catches pointer input, so UI underneath is
		// blocked while the canvas is active.
		_fadeCanvas.AddComponent<GraphicRaycaster>();
		
		GameObject go = new GameObject( "Image" );
		go.transform.SetParent( _fadeCanvas.transform, false );
		
		Color col = Color.black;
		col.a = _alphaValue;
		
		// Imageを全画面表示化
		Image img = go.AddComponent<Image>();
		img.color = col;
		RectTransform rect = go.GetComponent<RectTransform>();
		// Sized to the screen in pixels at the time Awake runs; the default centered anchors make
		// it cover the screen.
		rect.sizeDelta = new Vector2( Screen.width, Screen.height );
		_fadeImg = go.GetComponent<Image>();
	}
	
	// interval秒でフェードアウトしてシーンを読み込み、interval秒でフェードインする
	public void LoadScene( string sceneName, float interval )
	{
		_sceneName = sceneName;
		// The same interval is used for the fade-out and for the fade-in that follows it.
		_fadeDuration = interval;
		StartFadeOut();
	}

	// フェードアウト終了時にシーンを読み込み、フェードインを開始
	private void OnFadeFinished()
	{
		// Both fade ends invoke this. Only a finished fade-out with a pending scene loads that
		// scene, and clearing _sceneName first makes the later fade-in finish do nothing here.
		if( _sceneName != null && _alphaValue >= 1.0f )
		{
			SceneManager.LoadScene( _sceneName );
			_sceneName = null;
			StartFadeIn();
		}
	}

	// フェードアウト開始
	public void StartFadeOut()
	{
		if( _fadeImg != null )
		{
			_fadeCanvas.SetActive( true );
			_alphaValue = 0.0f;
			_fadeState = FadeState.FADE_OUT;
		}
	}
	
	
	// フェードイン開始
	public void StartFadeIn()
	{
		if( _fadeImg != null )
		{
			_fadeCanvas.SetActive( true );
			_alphaValue = 1.0f;
			_fadeState = FadeState.FADE_IN;
		}
	}

	
	// 更新
	void Update()
	{
		// 状態に合わせて処理
		Color col = _fadeImg.color;

		switch( _fadeState )
		{
			case FadeState.FADE_IN:
			{
				// 黒→透明(実行している限り)
				// 経過時間
				_alphaValue -= (1.0f/_fadeDuration) * Time.deltaTime;
				if( _alphaValue <= 0.0f )
				{
					_alphaValue = 0.0f;
					_fadeState = FadeState.NONE;
					// Only fade-in hides the canvas; after a fade-out the screen stays black until
					// a fade-in starts.
					_fadeCanvas.SetActive( false );
					FadeFinishedMethod();
				}
				col.a = _alphaValue;
				_fadeImg.color = col;
				break;
			}
			
			case FadeState.FADE_OUT:
			{
				// 透明→黒(実行している限り)
				// 経過時間
				_alphaValue += (1.0f/_fadeDuration) * Time.deltaTime;
				// Example: with _fadeDuration 0.5 and a 0.02 s frame, alpha rises by 0.04 per
				// frame and reaches 1 after 25 frames.
				if( _alphaValue >= 1.0f )
				{
					_alphaValue = 1.0f;
					_fadeState = FadeState.NONE;
					FadeFinishedMethod();
				}
				col.a = _alphaValue;
				_fadeImg.color = col;
				break;
			}
		}
	}
}
