using System.IO;
using UnityEngine;

/// <summary>
/// Debug helper. Space pauses or resumes time, C saves the render texture as a PNG, and the arrow
/// keys turn controlObject around Y.
/// </summary>
public class SaveCameraScreen : MonoBehaviour {

    [SerializeField] private RenderTexture renderTexture;
    [SerializeField] private Transform controlObject;
    private float yRot;
    [SerializeField] private float rotSpeed = 45;
    // Use this for initialization
    void Start () {

    }

    // Update is called once per frame
    void Update () {
        if (Input.GetKeyDown (KeyCode.Space)) {
            // Any non-zero scale counts as running, so a slowed scale like 0.5 goes to 0 and then
            // resumes at 1.
            Time.timeScale = Time.timeScale > 0 ? 0 : 1;
        }
        if (Input.GetKeyDown (KeyCode.C)) {
            CaptureAndSave ();
        }
        if (Input.GetKey(KeyCode.LeftArrow)){
            yRot -= rotSpeed * Time.deltaTime;
        }
        if (Input.GetKey(KeyCode.RightArrow)){
            yRot += rotSpeed * Time.deltaTime;
        }
        if (controlObject != null){
            controlObject.localRotation = Quaternion.Euler(0f, yRot, 0f);
        }
    }

    public void CaptureAndSave()
    {
        Texture2D texture = new Texture2D(renderTexture.width, renderTexture.height);
        // ReadPixels reads from the active render texture, so that texture has to be set first,
        // and the one active before is set back after.
        RenderTexture previous = RenderTexture.active;
        RenderTexture.active = renderTexture;
        texture.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
        RenderTexture.active = previous;
        byte[] bytes = texture.EncodeToPNG();
        Destroy(texture);
        // UTC ticks give each capture a distinct name. The path is relative to the working
        // directory.
        string name = "screen_" + System.DateTime.UtcNow.Ticks.ToString() + ".png";
        File.WriteAllBytes(name, bytes);
    }
}
