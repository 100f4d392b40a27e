/*
 * Picks the template for user report items, returning UserListLockedTemplate for every item.
 */
using Xamarin.Forms;

namespace branoza.Templates
{
	public class UserReportsTemplateSelector : DataTemplateSelector
	{
		public DataTemplate UserListLockedTemplate { get; set; }

		protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
		{
			return UserListLockedTemplate;
		}
	}

}
