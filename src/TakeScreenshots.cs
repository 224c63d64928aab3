/*
 * Saves screenshots when a configured key or button is pressed, or when CaptureScreenshot is
 * called from other code. The file name is built by formatting the current local time into
 * nameFormat through a reused StringBuilder. Time.timeScale can be set to zero around the capture
 * call and is restored afterwards.
 */
using System.Text;
using UnityEngine;

/// <summary>
/// Component that allows the user to take screenshots by pressing a key or button, or by 
/// calling it from another component.
/// </summary>
public class TakeScreenshots : MonoBehaviour
{
    /// <summary>
    /// Builds the screenshot file name from the current date and time.
    /// </summary>
    /// <param name="nameBuilder">Screenshot name StringBuilder.</param>
    /// <param name="nameFormat">Format string of the screenshot name.</param>
    private static string GetScreenshotName(StringBuilder nameBuilder, string nameFormat)
    {
        // Clearing the length lets one builder be reused for every capture without creating a new
        // one.
        nameBuilder.Length = 0;
        // {0} in the format is replaced by the current local date and time.
        nameBuilder.AppendFormat(nameFormat, System.DateTime.Now);

        return nameBuilder.ToString();
    }

    /// <summary>
    /// Takes a screenshot.
    /// </summary>
    /// <param name="nameBuilder">Screenshot name StringBuilder.</param>
    /// <param name="nameFormat">Format string of the screenshot name.</param>
    /// <param name="path">Path where the screenshot will be saved.</param>
    /// <param name="superSize">Screenshot supersize.</param>
    /// <param name="pauseDuringCapture">If the application will pause during capture.</param>
    public static void CaptureScreenshot (StringBuilder nameBuilder, string nameFormat, string path, int superSize,
        bool pauseDuringCapture)
    {
        // Remember current time scale
        var _timeScale = Time.timeScale;

        // Check if pause application while taking screenshot
        if (pauseDuringCapture) 
            Time.timeScale = 0f;

        // The old time scale is restored right after this call returns, so the pause covers only
        // the call itself.
        GarneNia.CaptureScreenshot(path, TakeScreenshots.GetScreenshotName(nameBuilder, nameFormat), superSize);

        // Resume application
        if (pauseDuringCapture) 
            Time.timeScale = _timeScale;
    }

    /// <summary>
    /// Check which button has been pressed.
    /// </summary>
    void Update ()
	{
        // Check if the screenshot key or button has been pressed
        if (key != KeyCode.None && Input.GetKeyDown(key) ||
            (!string.IsNullOrEmpty(button) && Input.GetButtonDown(button)))
        {
            // Take the screenshot
            CaptureScreenshot(nameBuilder, nameFormat, path, superSize, pauseDuringCapture);
        }
    }

    /// <summary>
    /// KeyCode.None turns off the key trigger.
    /// </summary>
    [Tooltip("The key that when pressed will take the screenshot.")]
	[SerializeField]
	private KeyCode key;

    /// <summary>
    /// Passed unchanged as the last argument of the capture call.
    /// </summary>
    [Tooltip("Format string that the screenshot name will use.")]
    [SerializeField]
	private int superSize;

    /// <summary>
    /// An empty or null name turns off the button trigger; otherwise it is checked with
    /// Input.GetButtonDown.
    /// </summary>
    [Tooltip("The button that when pressed will take the screenshot.")]
    [SerializeField]
	private string button = string.Empty;

    /// <summary>
    /// Passed as the first argument of the capture call.
    /// </summary>
    [Tooltip("Name of the subdirectory screenshots are saved in.")]
    [SerializeField]
	private string path = "Screenshots";

    /// <summary>
    /// Used with AppendFormat, so {0} must stand for the date and time.
    /// </summary>
    [Tooltip("Format string that the screenshot name will use.")]
    [SerializeField]
	private string nameFormat = "{0:yy-MM-dd_H:mm:ss}_screenshot.png";

    /// <summary>
    /// When true, Time.timeScale is zero during the capture call.
    /// </summary>
    [Tooltip("If the Application will pause while taking the screenshot.")]
    [SerializeField]
    private bool pauseDuringCapture = true;

    // Pre-create the screenshot name StringBuilder for later use 
    private StringBuilder nameBuilder = new StringBuilder(40);
}
