/*
 * Blinks a UI Text with the music over two-beat cycles. The first beat of each cycle shows the
 * colour the text had at Start, and the second shows flashColor.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlashTextColor : MonoBehaviour
{
    public Text target;
    public Color flashColor;

    private Color baseColor;

    private float startTime;
    private int interval = 0;

	// Use this for initialization
	void Start () 
    {
        baseColor = target.color;
    }

	// Update is called once per frame
	void Update () 
    {
        float secondsPerBeat = 60 / GameController.GetGameController().musicBPM;
        float secondsOffset = GameController.GetGameController().musicTimeOffset;

        // Uses the same beat grid as the dance screen, with a period of two beats.
        float currentOffset = Mathf.Repeat(
            DanceScreenController.GetSceneTime() + secondsOffset,
            secondsPerBeat * 2);

        if (currentOffset < secondsPerBeat)            
        {
            target.color = baseColor;
            return;
        }

        target.color = flashColor;
	}
}
