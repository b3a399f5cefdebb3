/*
 * Draws four stacked buttons on each GUI pass that start an Adligator session, show a big or small
 * corner badge, or hide it.
 */
using UnityEngine;
using AssemblyCSharp;

public class ALExample : MonoBehaviour
{

    void OnGUI()
    {
		// GUI.Button returns true only for the click event, so each call fires once per press.
		if(GUI.Button(new Rect(0, 0, 500, 100), "Init Adligator")) {
			Adligator.initSession("YOUR_ADLIGATOR_APP_ID");
		}

		if(GUI.Button(new Rect(0, 150, 500, 100), "Show Big Badge")) {
			Adligator.showBadge(Adligator.DisplayCorner.TopLeft, Adligator.BadgeSize.Big, 2.0f, 10.0f);
		}

		if(GUI.Button(new Rect(0, 300, 500, 100), "Show Small Badge")) {
			Adligator.showBadge(Adligator.DisplayCorner.BottomRight, Adligator.BadgeSize.Small, 10.0f, 20.0f);
		}

		if(GUI.Button(new Rect(0, 450, 500, 100), "Hide Badge")) {
			Adligator.hideBadge();
		}
    }

}
