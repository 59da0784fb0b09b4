using UnityEngine;

/// <summary> A class for displaying Jpeg sequences.</summary>
public class JpegViewer : MonoBehaviour {
	#region editor assigned fields
	[SerializeField]
	int numberOfFrames; //Number of frames in sequence.
	[SerializeField]
	float frameRate = 30f; //Frames per second (fps).
	#endregion

	#region public properties/fields
	[SerializeField]
	string fileName; //Name of set

	public float Length {
		get {
			return numberOfFrames/frameRate;
		}
	}

	Texture2D[] frames; //holds frames

	[System.NonSerialized]
	public bool isPlaying;

	#endregion

	#region private fields
	float startTime; //Used to determine current frame.
	#endregion

	#region mono methods
	void Awake () {
	}
		
	void Start () {
		//Loads the images from the resources folder using the Resources.Load() method.
		frames = new Texture2D [numberOfFrames];
		
		//Note: files must be labeled sequentially with a 3 digit number (ie 001, 002, ... , 015, ...)
		for (int i = 0; i < numberOfFrames; i++) {
			frames[i] = (Texture2D)Resources.Load(string.Format(fileName + "{0:d3}", i+1));
		}

		GetComponent<UITexture>().mainTexture = frames[0];
	}
	
	void FixedUpdate () {
		if (isPlaying) {
			//Compute current frame based on elapsed time and frameRate.
			int currentFrame = (int)((Time.time - startTime) * frameRate);

			//stop on last frame
			if (currentFrame >= frames.Length+1) {
				isPlaying = false;
			}

			//freeze on last frame
			if (currentFrame >= frames.Length) {
				currentFrame = frames.Length-1;
			}
			
			GetComponent<UITexture>().mainTexture = frames[currentFrame];
		}
	}
	#endregion

	#region public methods
	public void Play() {
		//Update start time.
		startTime = Time.time;

		isPlaying = true;

		Time.timeScale = 1.0f;
	}

	public void Stop() {
		isPlaying = false;
	}
	#endregion
}
