/*
 * Shows a TextMeshPro label fitted to given bounds, with its text either passed in or built from a
 * metadata dictionary. Awake caches the transform, rect transform and renderer that Show and
 * OnDespawned use, so it must run before either. Show positions, sizes, colors and enables the
 * label; OnDespawned only disables the renderer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Text;

public class ZoneSceneText : MonoBehaviour
{
    public TextMeshPro textMesh;

    private Transform _transform;
    public Transform cTransform { get { return _transform; } }
    private RectTransform _rectTransform;
    private Renderer _renderer;

    void Awake()
    {
        _transform = transform;
        _rectTransform = (RectTransform)transform;
        _renderer = GetComponent<Renderer>();
    }

    public void Show(Dictionary<string, object> metaData, Bounds bounds, Color color)
    {
        Show(MetaDataText(metaData), bounds, color);
    }

    public void Show(string str, Bounds bounds, Color color)
    {
        if (str == null)
        {
            // With null text the label is left exactly as it was, visible or hidden.
            return;
        }

        // Offset 0.1 along negative z from the bounds center.
        _transform.position = bounds.center + new Vector3(0f, 0f, -0.1f);

        textMesh.text = str;

        textMesh.color = color;
        // Text with explicit line breaks keeps them as given; single-line text wraps within the
        // rect width.
        textMesh.enableWordWrapping = !str.Contains("\n");
        textMesh.alignment = TextAlignmentOptions.Center;

        _rectTransform.sizeDelta = bounds.size;

        _renderer.enabled = true;
    }

    public void OnDespawned()
    {
        _renderer.enabled = false;
    }

    static List<string> multiLineKeys = new List<string> { "t1", "t2", "t3", "t4" };
    string MetaDataText(Dictionary<string, object> metaData)
    {
        string text = null;
        // "t" wins over the numbered keys; with neither "t" nor "t1" the result is null, so Show
        // draws nothing.
        if (metaData.ContainsKey("t"))
        {
            text = metaData.GetString("t");
        }
        else if (metaData.ContainsKey("t1"))
        {
            bool longline = false;
            var sb = new StringBuilder();
            foreach (var key in multiLineKeys)
            {
                var s = metaData.GetString(key);
                // Missing or empty lines are skipped, so gaps between numbered keys leave no blank
                // lines.
                if (s != null && s.Length > 0)
                {
                    sb.Append(s);
                    sb.Append("\n");
                    if (s.Length > 12)
                    {
                        longline = true;
                    }
                }
            }

            // replace newline with space if any of the lines exceeds
            // a certain length
            if (longline)
            {
                // For "Hi" and a 13-character line, the result is "Hi", a space, that line and a
                // trailing space.
                sb.Replace('\n', ' ');
            }

            text = sb.ToString();
        }

        return text;
    }
}
