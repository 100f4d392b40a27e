/*
 * Holds a list of user attributes and raises PropertyChanged when the whole list is replaced.
 * Changes to items inside the list raise nothing here.
 */
using System.Collections.Generic;
using System.ComponentModel;
using branoza.Models;

namespace UserAttributes
{
	internal class AttributesViewModel : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged = delegate { };

		List<AttributesModel> attributes;
		public List<AttributesModel> Attributes
		{
			get => attributes;
			set
			{
				attributes = value;
				PropertyChanged(this, new PropertyChangedEventArgs(nameof(Attributes)));
			}
		}


	}
}
