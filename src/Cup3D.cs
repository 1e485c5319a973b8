/*
 * Tints a trophy mesh by cup type, then fades it in and spins it about its local Y axis every
 * frame. SetCup resets alpha to zero, and Update raises it back toward one.
 */
using UnityEngine;

public class Cup3D : MonoBehaviour
{
	[SerializeField]
	private Color gold = Color.yellow;
	[SerializeField]
	private Color silver = Color.gray;
	[SerializeField]
	private Color bronz = Color.white;

	[SerializeField]
	private float rotateSpeed = 2;
	[SerializeField]
	private float opacitySpeed = 1;

	private float rotationLeft = 360;
	private Transform trans;
	private Material material;
	private const string colorVal = "_Color";
	private bool isFirst = true;
	private TweenPosition tweenPos;
	private Camera uiCamera;

	private void Awake(){
		trans = transform;
		uiCamera = NGUITools.FindCameraForLayer(Layers.UI);
	}

	private void OnEnable(){
		Reset ();
	}

	private void OnDisable(){
		Reset ();
	}

	private void Reset(){
		trans = transform;
		if (material == null)
			material = GetComponent<MeshRenderer> ().sharedMaterial;
	}

	public void SetCup(CupType cup){
		Reset ();
		Color _col = Color.white;
		if (cup.Equals (CupType.Gold)) {
			_col = gold;
		}else if ( cup.Equals( CupType.Silver ) ){
			_col = silver;
		}else if ( cup.Equals( CupType.Bronz ) ){
			_col = bronz;
		}else{
			// Any other cup type hides the object, though the colour is still written below.
			gameObject.SetActive(false);
		}
		_col.a = 0;
		material.SetColor (colorVal, _col);
	}

	private void Update(){
		if (trans == null || material == null)
			return;
		Color col = material.GetColor (colorVal);
		col.a = Mathf.Lerp (col.a, 1, Time.deltaTime * opacitySpeed);
		material.SetColor (colorVal, col);

	
		// Each frame moves 18% of the way toward a rotation rotateSpeed degrees further around Y,
		// so with the default 2 it turns about 0.36 degrees per frame.
		trans.localRotation = Quaternion.Lerp (trans.localRotation, Quaternion.Euler(0, rotateSpeed,0) * trans.localRotation, 0.18f);
	}
}
