using UnityEngine;


public class DrawWaveform : MonoBehaviour {
	public UITexture tex;				//Assign a UITexture in the Editor to show the waveform
	private Color[] blank;
	private Texture2D texture;
	private float[] samples;


	// These may as well not be public!
	public int width = 500; 			//Texture width, can increase beyond 500
	public int height = 100;	 		//Texture height, power of 2 is a plus if you later want to turn the texture into a sprite
	public Color backgroundColor = Color.black; //Color of the background, clear is another good option
	public Color waveformColor = Color.green;	//Color of the line describing the waveform
	public int size = 2048;				//This can grow indefinitively as required by the game

	/// <summary>
	/// Draws one pixel per sample over a fresh texture, destroying the previous one. Only the first
	/// size samples are read, spread evenly across width.
	/// </summary>
	public void Refresh (AudioClip clip) {
		samples = new float[size];
		NGUITools.Destroy(texture);
		texture = new Texture2D(width,height);
		tex.mainTexture = texture;
		blank = new Color[width * height];
		//Blanks out the entire texture
		for (int i = 0; i < blank.Length; ++i) {
			blank[i] = backgroundColor;
		}
		texture.SetPixels(blank,0);
		
		clip.LoadAudioData();
		clip.GetData(samples, 0);
		
		for(int i=0; i<size; ++i)
		{
			// Maps a sample in -1..1 to a row in 0..height - 1. A sample of 0 with height 100 lands on
			// row 50.
			texture.SetPixel(width * i/(size),  Mathf.Min(height - 1, (int)(height*(samples[i]+1)/2)), waveformColor);
		}
		texture.Apply();
	}
}
