/*
 * Wraps the Adligator SDK: Init starts a session with the inspector-set _AppId, then Show and Hide
 * toggle its on-screen badge.
 */
using UnityEngine;

public class CAdligator : CInteractionBase
{
    public string           _AppId;

    public void Init()
    {
        Debug.Log( "ADLIGATOR INIT" );

        Adligator.initSession( _AppId );
    }
    
    public void Show()
    {
        Debug.Log( "ADLIGATOR SHOW" );

        // The badge is small and sits in the bottom-right corner; the two 2f values are passed
        // through as given.
        Adligator.showBadge( Adligator.DisplayCorner.BottomRight, Adligator.BadgeSize.Small, 2f, 2f );
    }
    
    public void Hide()
    {
        Debug.Log( "ADLIGATOR HIDE" );

        Adligator.hideBadge();
    }
}
