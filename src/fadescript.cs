using UnityEngine;

public class fadescript : MonoBehaviour
{
	public Texture2D myGUITexture;

	float alpha = 1.0f;
	float fadeDir = -1;
	// This variable is to apportion to the speed of the fade, The higher the faster the fade.
	float fadeSpeed = 0.1f;
	// Set this number lower than any GUI element in your Scene and it will appear on top of all other GUI elements
	int drawDepth = -1000;

void OnGUI () {    
	// Alpha starts at 1 and drops 0.1 per second, so the overlay clears in about ten seconds.
	// OnGUI runs for several events a frame; only the repaint moves alpha.
	if (Event.current.type == EventType.Repaint)
		alpha += fadeDir * fadeSpeed * Time.deltaTime ; 
	// The clamp keeps alpha within 0 to 1 once the fade ends.
	alpha = Mathf.Clamp01 (alpha);   

	GUI.color = new Color (GUI.color.r, GUI.color.g, GUI.color.b, alpha); // Set the alpha value

	// Make the full screen texture visable and change it's size to fit the screen size 
	GUI.DrawTexture (new Rect (0 , 0,Screen.width,Screen.height),myGUITexture);
	GUI.depth = drawDepth; // make sure that this happens over all other GUI to appear on top.
}
	}
