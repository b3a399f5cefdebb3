using UnityEngine;

public class FUITextbox: FUIWidget 
{
	public TextMesh		 	_Label;
	public FUISlicedSprite	_Background;
	
	//The maximum width of the label that we display on the textbox.
	public float 			_ClampSize;
	
	//The label which we display when the textbox has no value.
	public string			_DefaultText;
	
	//The color that the label will show when the textbox is not focused.
	public Color			_NormalColor;
	
	//The color that the label will show when the textbox is focused.
	public Color 			_FocusColor;
	
	public FUIEventHandler 	_OnFocus;
	
	//Is the current "textbox" is used for password or not.
	public bool				_Password;
	
	private bool 			_Focus = false;
	private bool 			_Started = false;
	private int				_CursorPosition = 0;
	
	private  string			_Value = string.Empty;
	
	//The on-screen keyboard used to edit the value.
	protected TouchScreenKeyboard	_Keyboard;
	// Use this for initialization
	void Start ()
	{
		// If no default text is set, the label's first text is used as default string.
		if ( !_Started && string.IsNullOrEmpty(_DefaultText) )
		{
			_DefaultText = _Label.text;
		}
		_Started = true;
	}
	
	public override void OnClick()
	{
		base.OnClick();
		
		if ( _Focus )
		{
			// Check if the textbox is focused or not. If the textbox is focused, then set its focus state is false.
			SetFocus(false);
			// Set text for textbox
			SetText(_Value);
			
		}
		else
		{
			// Set focus state for the textbox
			SetFocus(true);
			// Hides the keyboard's own input field, so the label shows the text as it is typed.
			TouchScreenKeyboard.hideInput = true;
			_Keyboard = TouchScreenKeyboard.Open(_Value,TouchScreenKeyboardType.Default, false,false, true, true);
		}
	}
	
	void Update()
	{
		if ( _Focus )
		{
			if ( _Keyboard != null )
			{
				// Copies the keyboard text each frame while focused and closes focus when the
				// keyboard reports done.
				if ( _Value != _Keyboard.text )
				{
					_Value = _Keyboard.text;
					SetText(_Value);
				}
				
				if ( _Keyboard.done )
				{
					SetFocus(false);	
					SetText(_Value);
				}
			}
		}
		else
		{
			if ( _Keyboard != null && _Keyboard.active )
			{
				// Once focus is lost the keyboard is closed and dropped.
				_Keyboard.active = false;
				_Keyboard = null;
			}
		}
	}
	
	//When the textbox is un-selected, remove the focus and refresh the displayed text.
	public override void		OnSelect(bool selected)
	{
		if( !selected )
		{
			SetFocus(false);
			SetText(_Value);
		}
	}
	//When the textbox is focused, the displayed label color will be changed to "_FocusColor". When "_Focus" is called, the "EVENT: _OnFocus" also be called too.
	private void	SetFocus(bool focus)
	{
		// The colour is set every call, but the focus event fires only on a real change.
		_Label.color = focus ? _FocusColor : _NormalColor;
		
		if ( _Focus != focus )
		{
			_Focus = focus;
			FUIRoot.SendMessage(_OnFocus, _Focus);
		}
	}
	
	public void	SetClampSize(float clampSize)
	{
		_ClampSize = clampSize;
		
		SetText(_Value);
	}
	
	//Set the text for the textbox.
	public void	SetText(string text)
	{
		// Start is called so the default text is captured even if SetText runs before Start.
		Start();
		_Value = text;
		
		// Keeps the cursor inside the new text, e.g. 7 clamps to 3 for "abc".
		_CursorPosition = Mathf.Clamp(_CursorPosition, 0, text.Length);
		if( _Password )
		{
			text = new string('*', text.Length);
		}
		
		// An empty value shows the default text unless the box is focused.
		_Label.text = (_Focus) ? text : (string.IsNullOrEmpty(text) ? _DefaultText : text);
		
		if( _Label.GetComponent<Renderer>().bounds.size.x > _ClampSize )
		{
			// Cut the begining of this label
			string fitting = string.Empty;
			
			// Shows ever longer tails of the text and stops before one exceeds _ClampSize, so the
			// end stays visible.
			for( int i = 0 ; i < text.Length ; ++i )
			{
				_Label.text = text.Substring( text.Length - i );
				
				if( _Label.GetComponent<Renderer>().bounds.size.x > _ClampSize )
				{
					_Label.text = fitting;
					break;
				}
				
				fitting = _Label.text;
			}
		}
	}

	// get the value of the textbox
	public string	GetText()
	{
		return _Value;
	}
	
	public void	SetWidth(float width)
	{
		if ( (_Background != null) && (_Background._Width != width) )
		{
			_Background.SetWidth(width);
			// The label's left inset is mirrored on the right, so clamp width is width minus twice
			// the inset.
			SetClampSize( width - _Label.transform.localPosition.x * 2 );
			
			BoxCollider2D collider = base.GetComponent<Collider2D>() as BoxCollider2D;
			collider.size = new Vector2(width, _Background._Height);
			// The collider is offset by half the width so it covers a box starting at the local
			// origin.
			collider.offset = new Vector2(_Background._Width / 2f, 0);
		}
	}
}
