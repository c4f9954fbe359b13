// Stand-in for the NGUI widgets the game's scripts use (UILabel, UIPanel, UISlider): they keep
// their values and draw nothing.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
	public Color color = new Color(1, 1, 1, 1);
}

public class UIPanel : MonoBehaviour
{
	public float alpha = 1;
}

public class UISlider : MonoBehaviour { }
