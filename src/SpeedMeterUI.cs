/*
 * Shows the player vehicle's speed as a number and as a fill bar that rises through each gear's
 * band. Start waits until the vehicle's specs are set and records the span between consecutive
 * gear frame times; Update maps progress within the current gear onto the range from minFillValue
 * to maxFillValue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpeedMeterUI : MonoBehaviour
{
#pragma warning disable
	[SerializeField]
	private UISprite filledSprite;
	[SerializeField]
	private UILabel speedLabel;
	[SerializeField]
	private float fillSpeed = 6;

	[SerializeField]
	private float minFillValue = 0.1f;
	[SerializeField]
	private float maxFillValue = 0.75f;

	private VehicleController target;
	private UIWidget panel;
	private float fillValue;
	private float prevFillValue;

	List<float> vektorUzunluklari = new List<float>();
	private float gostergeUzunluk;

	private IEnumerator Start(){
		target = CachedComponents.Instance.vehicleController;
		panel = GetComponent<UIWidget>();
		speedLabel.text = "0";
		filledSprite.fillAmount = 0;

		gostergeUzunluk = maxFillValue - minFillValue;

		while(true){
			if( target.specsSetted ){
				for(int i=0;i<target.gearFrames.Length;i++){
					// Stops before the last frame, so the list holds one fewer entry than
					// gearFrames.
					if(i == target.gearFrames.Length-1)
						break;
					vektorUzunluklari.Add(target.gearFrames[i+1].time - target.gearFrames[i].time);
				}
				yield break;
			}else
				yield return null;
		}
	}

	private void Update(){
		// Outside the Started and Timeout states the panel is hidden at once.
		if( !LevelManager.Instance.levelState.Equals(LevelState.Started) && !LevelManager.Instance.levelState.Equals(LevelState.Timeout) ){
			if ( panel != null )
				panel.alpha = 0;
			return;
		}

		if(!enabled || target == null){
			enabled = false;
			return;
		}

		float value = target.visualSpeed;

		speedLabel.text = string.Format("{0}", value);

		if(panel != null){
			if(value > 0)
				panel.alpha = Mathf.Lerp(panel.alpha, 1, Time.deltaTime*10);
			else
				panel.alpha = Mathf.Lerp(panel.alpha, 0, Time.deltaTime*10);
		}

		// Example: gear frames at 0, 20 and 50 with gearNum 1 and curveSpeed 35 give 15 of 30,
		// ratio 0.5, so fill 0.65 × 0.5 + 0.1 = 0.425. The top gear keeps the last value.
		if(target.gearNum > -1 && target.gearNum < target.gearCount-1){
			float sanalVektorUzunlugu = target.curveSpeed - target.gearFrames[target.gearNum].time;
			float oran = sanalVektorUzunlugu / vektorUzunluklari[target.gearNum];
			fillValue = gostergeUzunluk * oran;
			fillValue += minFillValue;
		}

		if(target.gearNum == -1){
			fillValue = minFillValue;
		}

		fillValue = Mathf.Clamp(fillValue, minFillValue, maxFillValue);
		filledSprite.fillAmount = Mathf.Lerp(filledSprite.fillAmount, fillValue, (Time.deltaTime*fillSpeed));
	}
}
