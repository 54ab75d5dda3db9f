// Stand-in for the PagedRect asset's UI.Pagination.PagedRect (the plug-in can't be had here): keeps the pages and the current page and reports page changes; it animates nothing.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace UI.Pagination
{
	/// <summary>
	/// A paged view. Its pages are the Page components below it, in hierarchy order, numbered from
	/// 1. SetCurrentPage, NextPage and PreviousPage move the current page; a move to another page
	/// calls PageChangedEvent with the new page and the previous one, except on the initial set-up.
	/// </summary>
	public class PagedRect : MonoBehaviour
	{
		#region Types
		[Serializable]
		public class PageChangedEventType : UnityEvent<Page, Page>
		{
		}
		#endregion

		#region Fields
		/// <summary>The current page number, from 1.</summary>
		public int CurrentPage = 1;
		/// <summary>Called with (new page, previous page) when the current page changes.</summary>
		public PageChangedEventType PageChangedEvent = new PageChangedEventType();
		#endregion

		#region Properties
		/// <summary>
		/// The pages below this object, in hierarchy order. A blank view (a blank prefab's, with no
		/// page below it) gets one blank page, as a prefab's paged view holds at least one.
		/// </summary>
		public List<Page> Pages
		{
			get
			{
				List<Page> pages = new List<Page>(GetComponentsInChildren<Page>(true));
				if (pages.Count == 0)
				{
					Page blank = new GameObject("Page").AddComponent<Page>();
					blank.PageTitle = string.Empty;
					blank.transform.SetParent(transform, false);
					pages.Add(blank);
				}
				return pages;
			}
		}
		public int NumberOfPages { get { return Pages.Count; } }
		#endregion

		#region Pages
		/// <summary>The current page, or null when there is no page of that number.</summary>
		public Page GetCurrentPage()
		{
			return GetPageByNumber(CurrentPage);
		}

		/// <summary>The page of the number (from 1), or null.</summary>
		public Page GetPageByNumber(int pageNumber)
		{
			List<Page> pages = Pages;
			if (pageNumber < 1 || pageNumber > pages.Count) return null;
			return pages[pageNumber - 1];
		}

		/// <summary>
		/// Makes newPage (from 1) the current page; a number with no page is ignored. initial marks
		/// the set-up of the view, which reports no change.
		/// </summary>
		public void SetCurrentPage(int newPage, bool initial = false)
		{
			if (newPage < 1 || newPage > NumberOfPages) return;

			int previousPage = CurrentPage;
			CurrentPage = newPage;
			if (initial || previousPage == newPage) return;

			PageChangedEvent.Invoke(GetPageByNumber(newPage), GetPageByNumber(previousPage));
		}

		/// <summary>Moves to the next page, if there is one.</summary>
		public void NextPage()
		{
			if (CurrentPage < NumberOfPages) SetCurrentPage(CurrentPage + 1);
		}

		/// <summary>Moves to the previous page, if there is one.</summary>
		public void PreviousPage()
		{
			if (CurrentPage > 1) SetCurrentPage(CurrentPage - 1);
		}
		#endregion
	}
}
