/*
 * Scrolls this renderer's normal map offset every frame by WaveSpeedX and WaveSpeedY per second.
 * Each axis snaps back to zero once its magnitude reaches 1, so a speed of 0.5 wraps every two
 * seconds.
 */
using UnityEngine;
public class WaterScript : MonoBehaviour {
	
	Material water;
	float offsetX;
	float offsetY;
	public float WaveSpeedX;
	public float WaveSpeedY;
	
	void Start () {
		
		water=GetComponent<MeshRenderer> ().material;
		
	}
	
	void Update () {
		
		offsetX +=WaveSpeedX*Time.deltaTime;
		offsetY +=WaveSpeedY*Time.deltaTime;
		
		if(Mathf.Abs(offsetX)>=1f){
			offsetX=0f;
		}
		if(Mathf.Abs(offsetY)>=1f){
			offsetY=0f;
		}
		
		
		water.SetTextureOffset ("_BumpMap", new Vector2 (offsetX, offsetY));
		}
}
