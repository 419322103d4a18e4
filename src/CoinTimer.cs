/*
 * Shows MAX_VALUE minus _currentValue as text and _currentValue/MAX_VALUE as an image fill,
 * refreshed only when UpdateUI is called.
 */
using UnityEngine;
using TMPro;

public class CoinTimer : MonoBehaviour
{
	public TextMeshProUGUI _timerLabel;
	public UnityEngine.UI.Image _progressImage;
	public int _currentValue;
	public int MAX_VALUE = 900;
	
	public void UpdateUI()
	{
		int timerValue = MAX_VALUE - _currentValue;
		_timerLabel.text = timerValue.ToString();
		_progressImage.fillAmount = (float)_currentValue / MAX_VALUE;
	}
}
