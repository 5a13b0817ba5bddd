/*
 * Shows a frame-rate figure in this object's TextMesh. Update adds timeScale divided by deltaTime
 * for each frame. The FPS coroutine turns that sum into an average every frequency seconds and
 * clears it. Update copies the formatted string into the mesh only when it has changed.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class FPS_2d : MonoBehaviour
{
    private float accum;
    public float frequency = 0.5f;
    private int frames;
    public int nbDecimal = 1;
    private string sFPS = string.Empty;
    private TextMesh textMesh;

    private void OnDisable()
    {
        base.StopCoroutine("FPS");
    }

    private void OnEnable()
    {
        base.StartCoroutine("FPS");
        this.textMesh = base.GetComponent<TextMesh>();
    }

    private IEnumerator FPS()
    {
        while (true)
        {
            // Averages instantaneous rates, scaled by timeScale, over the frames since the last
            // sample; the very first pass has counted no frames yet and shows 0.
            float fps = this.frames > 0 ? this.accum / this.frames : 0f;
            // nbDecimal is clamped to 0 to 10 before building the format, so "f1" gives one
            // decimal, e.g. 59.7.
            this.sFPS = fps.ToString("f" + Mathf.Clamp(this.nbDecimal, 0, 10));
            this.accum = 0f;
            this.frames = 0;
            yield return new WaitForSeconds(this.frequency);
        }
    }

    private void Start()
    {
        // Converts the screen's top-right corner to world space, then negates y and sets z to -2
        // for the label's placement.
        base.transform.localPosition = Camera.main.ScreenToWorldPoint(new Vector3((float) Screen.width, (float) Screen.height, 0f));
        base.transform.localPosition = new Vector3(base.transform.localPosition.x, -1f * base.transform.localPosition.y, -2f);
    }

    private void Update()
    {
        this.accum += Time.timeScale / Time.deltaTime;
        this.frames++;
        if (this.textMesh.text != this.sFPS)
        {
            this.textMesh.text = this.sFPS;
        }
    }
}
