/*
 * Holds a display string paired with a value object for list controls. ToString returns the text,
 * so a control that shows items through ToString displays it.
 */
namespace LawSearchSystem.Core
{
	public class ComboBoxItem
	{
		private string _text;
		private object _tag;
		private object _value;//值

		public object Value
		{
			get{return _value;}
			set{_value = value;}
		}

		public string Text
		{
			get{return _text;}
			set{_text=value;}
		}

		public object Tag
		{
			get{return _tag;}
			set{_tag=value;}
		}

		public ComboBoxItem(string text,object value)
		{
			_text = text;
			_value = value;
		}

		public ComboBoxItem()
		{
        }

		public override string ToString()
		{
			return _text;
		}
	}
}
