// Stand-in for NGUI, the UI kit of the main menu, the Loading scene and JiMuPlay: widgets keep their state and draw
// nothing; a click is the "OnClick" message that NGUI sends to the clicked object.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public int depth;
}

public class UISprite : UIWidget
{
    public string spriteName;
    public float fillAmount = 1;
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);

    [System.NonSerialized] public VoidDelegate onClick;

    public static UIEventListener Get(GameObject go)
    {
        return go.GetComponent<UIEventListener>() ?? go.AddComponent<UIEventListener>();
    }

    void OnClick()
    {
        if (onClick != null) onClick(gameObject);
    }
}

/// <summary>Plays once when enabled: moves localPosition from "from" to "to" over the duration.</summary>
public class TweenPosition : MonoBehaviour
{
    public Vector3 from;
    public Vector3 to;
    public float duration = 1;
    float elapsed;

    void Update()
    {
        elapsed += Time.deltaTime;
        float t = duration > 0 ? Mathf.Clamp01(elapsed / duration) : 1;
        transform.localPosition = Vector3.Lerp(from, to, t);
        if (t >= 1) enabled = false;
    }
}
