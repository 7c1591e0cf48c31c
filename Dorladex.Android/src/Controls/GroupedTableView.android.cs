/*
 * Table whose nested source groups its items into sections. The list of section keys comes from
 * Sections, which a binding can fill, and each item's key comes from SectionCallback. Setting
 * Sections to a different array reloads the source, while changing SectionCallback only raises a
 * notification.
 */
using System;
using Dorladex.Data;

namespace Dorladex.Controls
{
	internal sealed class GroupedTableView<T> : TableView<T>
		where T : class
	{
		private string[] _sections;

		private Binding _sectionsBinding;
		private Func<T, string> _sectionCallback;

		public GroupedTableView()
			: base()
		{
		}

		public GroupedTableView(MBTableView table)
			: base(table)
		{
		}

		public string[] Sections
		{
			get
			{
				return this._sections;
			}
			set
			{
				// An array with the same strings in the same order counts as unchanged, so
				// replacing A, B with a new array A, B skips the reload.
				if (!AreSectionsEqual(this._sections, value))
				{
					this._sections = value;
					Source.Reload();
					OnPropertyChanged("Sections");
				}
			}
		}

		public Binding SectionsBinding
		{
			get
			{
				return this._sectionsBinding;
			}
			set
			{
				if (this._sectionsBinding != value)
				{
					if (this._sectionsBinding != null)
					{
						this._sectionsBinding.Dispose();
					}
					this._sectionsBinding = value;
					if (this._sectionsBinding != null)
					{
						this._sectionsBinding.Target = this;
						this._sectionsBinding.TargetPath = "Sections";
						this._sectionsBinding.UpdateTarget();
					}
					OnPropertyChanged("SectionsBinding");
				}
			}
		}

		public Func<T, string> SectionCallback
		{
			get
			{
				return this._sectionCallback;
			}
			set
			{
				if (this._sectionCallback != value)
				{
					this._sectionCallback = value;
					OnPropertyChanged("SectionCallback");
				}
			}
		}

		protected override TableViewSource<T> CreateSource()
		{
			return new GroupedTableViewSource(this);
		}

		protected override void OnDisposed()
		{
			// Setting null through the setter disposes the binding before the base disposal runs.
			SectionsBinding = null;

			base.OnDisposed();
		}

		/// <summary>
		/// Equal references, including both null, match; one null or differing lengths do not
		/// match; otherwise the strings are compared by value, position by position.
		/// </summary>
		private bool AreSectionsEqual(string[] a, string[] b)
		{
			if (a == b)
			{
				return true;
			}

			if (a == null || b == null)
			{
				return false;
			}

			if (a.Length != b.Length)
			{
				return false;
			}

			for (int i = 0, l = a.Length; i < l; i++)
			{
				if (a[i] != b[i])
				{
					return false;
				}
			}

			return true;
		}

		private class GroupedTableViewSource : TableViewGroupedSource<T>
		{
			public GroupedTableViewSource(GroupedTableView<T> table)
				: base(table)
			{
			}

			public new GroupedTableView<T> Table
			{
				get
				{
					return (GroupedTableView<T>)base.Table;
				}
			}

			protected override bool IsGrouped
			{
				get
				{
					return true;
				}
			}

			/// <summary>
			/// With no SectionCallback, every item gets a null section key.
			/// </summary>
			protected override string GetSectionKey(T item)
			{
				Func<T, string> sectionKeyCallback = this.Table.SectionCallback;
				if (sectionKeyCallback != null)
				{
					return sectionKeyCallback(item);
				}

				return null;
			}

			protected override string[] GetSectionKeys()
			{
				return Table.Sections;
			}
		}
	}
}
