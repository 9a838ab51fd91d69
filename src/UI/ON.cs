using System;
using System.Windows.Forms;

namespace Janus.Windows.UI
{
	/// <summary>
	/// Represents a Name-Value Pair.
	/// </summary>
	public class ON
	{
		private object _value;
		private string _key;


		/// <summary>
		/// The constructor is internal, so instances are only created inside this library.
		/// </summary>
		internal ON(object obj,string name)
		{
			_value=obj;
			_key=name;
		}


		/// <summary>
		/// Gets or sets value->Object pair.
		/// </summary>
		public object Object
		{
			get {return _value;}
			set
			{
				// The reference comparison only skips a redundant store; assigning an equal value
				// has no other effect.
				if (_value!=value)
					_value=value;
			}
		}

		/// <summary>
		///	Gets or sets Value->Text pair.
		/// </summary>
		public string Name
		{
			get {return _key;}
			set {_key=value;}
		}


	    /// <summary>
	    /// Overrides base.ToString()
	    /// </summary>
	    public override string ToString()
		{
			// Returns the name, so list controls showing this pair display the name rather than
			// the object.
			return Name;
		}
	}
}
