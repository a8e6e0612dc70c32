/*
 * Builds a menu button that shows the given text and, when clicked, opens a privacy page in the
 * browser chosen by the language setting. Create builds a background window and the button part,
 * places the window, then adds both to the parent item. The mouse handlers switch the button's
 * look between a pressed and a released state.
 */
using UnityEngine;

public class LicensePolicy : MenuParts
{
	public static LicensePolicy Create( MenuPortItem parent, string text )
	{
		MenuParts		world;
		LicensePolicy	policy;

		world	= CreateBuildVariableWindow( 0, 360, 46, 7, false );

		policy	= Create<LicensePolicy>( 7, false );
		policy.m_maker			= new MeshMaker( s_info[policy.m_nowParts = 7].GetMaterial( true ) );
		policy.AddButton( Vector3.zero, 334, 24, -1, 0, 0, Color.white );
		policy.Build( 7, 7, -35, 10, 6 );

		policy.AddTextMesh( new Vector3( 0, 11, 26 ), 9, TextAlignment.Center ).GetComponent<TextMesh>().text = text;

		// The hit test always reports a miss.
		policy.m_isHit	= delegate( ref Ray ray ){ return false; };

		world.transform.position = eIndent.CalcScreenPosition( 7, -34, 0, -1 );

		parent.AddParts( world, false );
		parent.AddParts( policy, false );

		return policy;
	}

    void OnMouseUpAsButton()
    {
		m_button.m_intChanger( 0 );

		// Language number 0 selects the first page, and every other number selects the second.
		if ( GetLangages.m_langagesNumber == 0 )
			Application.OpenURL( "http://www.jp.privacy-notice.example/privacy/" );
		else
			Application.OpenURL( "http://www.na.privacy-notice.example/us/privacy" );
    }

    void OnMouseDown()
    {
		m_button.m_intChanger( 1 );
    }

    void OnMouseUp()
    {
		m_button.m_intChanger( 0 );
    }
}
