/*
 * Tints mLight with the average color of what is on screen, refreshed about once a second by a
 * coroutine started in Start. On the first pass the coroutine uses the renderer's main texture
 * only to size a readable ARGB32 buffer. On later passes it copies the finished frame into that
 * buffer at end of frame and averages a sparse grid of samples.
 */
using UnityEngine;
using System.Collections;

public class GetScreenColor : MonoBehaviour {

	public Light mLight;
	public MeshRenderer mRender;
	public bool mTexLoaded = false;
	public Texture mTexture = null;
	public Texture2D tex;
	public int mIndex = 0;
	public int mUpdataFrame = 50;

	void Start () {
		mTexLoaded = false;
		StartCoroutine (ScreenLightLerp ());
	}
	
	// Update is called once per frame
	void Update () {
		mIndex = (mIndex + 1) % mUpdataFrame;
	}

	IEnumerator ScreenLightLerp()
	{
		while (true) 
		{
			yield return new WaitForEndOfFrame (); 
			if (null == mTexture) {
				mTexture = mRender.material.mainTexture;
				if ( mTexture != null )
				{
					tex =  new Texture2D (mTexture.width, mTexture.height, TextureFormat.ARGB32, false); 
				}
			} else {
				// ReadPixels copies from the active render target into tex, starting at its
				// origin, over the texture's width and height.
				tex.ReadPixels (new Rect (0,0, mTexture.width, mTexture.height), 0 ,0, false);
			}
			if (null != tex) {
				Vector3 color = new Vector3 (0f, 0f, 0f);
				// Samples every 500th pixel on each axis: a 1920x1080 buffer gives x 0, 500, 1000,
				// 1500 and y 0, 500, 1000, so 12 samples.
				int offset = 500;
				int count = 0;
				for (int x = 0; x < tex.width; x += offset) {
					for (int y = 0; y < tex.height; y += offset) {
						count++;
						Color tmp = tex.GetPixel (x, y);
						color.x += tmp.r;
						color.y += tmp.g;
						color.z += tmp.b;


					}
				}
				color /= count;

				Color aim = new Color (color.x, color.y, color.z);
				mLight.color = aim;
			}
			yield return new WaitForSeconds (1f);
		}
	}
}
