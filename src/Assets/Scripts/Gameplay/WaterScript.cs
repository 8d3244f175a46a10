using UnityEngine;
public class WaterScript : MonoBehaviour {
	
	Material water;
	float tempx;
	float tempy;
	public float WaveSpeedX;
	public float WaveSpeedY;
	Vector2 temp;
	
	void Start () {
		
		water=GetComponent<MeshRenderer> ().material;
		
	}
	
	void Update () {
		
		tempx +=WaveSpeedX*Time.deltaTime;
		tempy +=WaveSpeedY*Time.deltaTime;
		
		if(Mathf.Abs(tempx)>=1f){
			tempx=0f;
		}
		if(Mathf.Abs(tempy)>=1f){
			tempy=0f;
		}
		
		
		temp= new Vector2 (tempx, tempy);
		water.SetTextureOffset ("_BumpMap", temp);
		}
}
