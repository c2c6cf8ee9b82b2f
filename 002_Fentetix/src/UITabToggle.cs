/*
 * Shows a tab as selected or not by switching image colors and the unselected image's visibility.
 * The selected field takes effect only through SetTab, which stores it and redraws.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITabToggle : MonoBehaviour {
    public Image SelectedTabImage;
    public Image UnselectedTabImage;
    public Image TabIcon;
    public bool selected;

    public void SetTab(bool enabled) 
    {
	    selected = enabled;
	    UpdateView();
    }

    private void UpdateView() 
    {
	    if (selected) 
	    {
		    UnselectedTabImage.enabled = false;
		    TabIcon.color = Colors.LighterYellow;
		    SelectedTabImage.color = Color.white;
	    } 
	    else 
	    {
		    SelectedTabImage.color = Colors.AlphaOut;
		    TabIcon.color = Colors.LightlyAlphaWhite;
		    UnselectedTabImage.enabled = true;
	    }
    }
}
