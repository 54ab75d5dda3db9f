// Stand-in for the PagedRect asset's UI.Pagination.Page (the plug-in can't be had here): one page of a PagedRect, with its title.
using UnityEngine;

namespace UI.Pagination
{
	/// <summary>
	/// A page of a PagedRect: a child object carrying this component.
	/// </summary>
	public class Page : MonoBehaviour
	{
		/// <summary>The page's title (the game keeps a text key here).</summary>
		public string PageTitle;
	}
}
