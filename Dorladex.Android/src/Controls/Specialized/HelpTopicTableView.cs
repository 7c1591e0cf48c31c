/*
 * Lists help topics and groups them by category only when Type is Category and a non-empty
 * Sections array is set. Changing Type or Sections reloads the source so the grouping is
 * recomputed. Both values can be driven by owned bindings that are disposed when replaced or when
 * the view is disposed. HelpTopicTableViewSource reads those values from its table, uses each
 * item's Category as its section key, and binds title, details and a Type-based font into each
 * cell.
 */
using System;

using Dorladex;
using Dorladex.Models;
using Dorladex.ViewModels.Help;


namespace Dorladex.Controls.Specialized
{
    using Dorladex.Data;

    internal class HelpTopicTableView
        : TableView<HelpTopicsItemViewModel>
    {
        private HelpTopicType
            type;

        private Binding
            typeBinding;

        #region Properties

        private string[]
                sections;

        private Binding
            sectionsBinding;

        #endregion

        #region Constructors

        public HelpTopicTableView ()
            : base(new MBHelpTopicTableView ())
        {
        }

        #endregion

        public new MBHelpTopicTableView View
        {
            get
            {
                return (MBHelpTopicTableView)base.View;
            }
        }

        public HelpTopicType Type
        {
            get
            {
                return type;
            }
            set
            {
                if (type != value)
                {
                    type = value;

                    // Grouping depends on Type, so the source is reloaded as well.
                    Source.Reload();

                    OnPropertyChanged("Type");
                }
            }
        }

        /// <summary>
        /// Replacing the binding disposes the old one; a new one is targeted at Type and applied at
        /// once, which can trigger the reload in the Type setter.
        /// </summary>
        public Binding TypeBinding
        {
            get
            {
                return typeBinding;
            }
            set
            {
                if (typeBinding != value)
                {
                    if (typeBinding != null) typeBinding.Dispose();

                    typeBinding = value;

                    if (typeBinding != null)
                    {
                        typeBinding.Target = this;
                        typeBinding.TargetPath = "Type";
                        typeBinding.UpdateTarget();
                    }

                    OnPropertyChanged("TypeBinding");
                }
            }
        }

        /// <summary>
        /// The comparison is by reference: assigning a new array with the same contents still
        /// reloads, while changing an element of the current array does not.
        /// </summary>
        public string[] Sections
        {
            get
            {
                return sections;
            }
            set
            {
                if (sections != value)
                {
                    sections = value;

                    Source.Reload();

                    OnPropertyChanged("Sections");
                }
            }
        }

        public Binding SectionsBinding
        {
            get
            {
                return sectionsBinding;
            }
            set
            {
                if (sectionsBinding != value)
                {
                    if (sectionsBinding != null) sectionsBinding.Dispose();

                    sectionsBinding = value;

                    if (sectionsBinding != null)
                    {
                        sectionsBinding.Target = this;
                        sectionsBinding.TargetPath = "Sections";
                        sectionsBinding.UpdateTarget();
                    }

                    OnPropertyChanged("SectionsBinding");
                }
            }
        }

        protected override TableViewSource<HelpTopicsItemViewModel> CreateSource()
        {
            return new HelpTopicTableViewSource(this);
        }

        /// <summary>
        /// Both bindings are disposed through their setters before base teardown.
        /// </summary>
        protected override void OnDisposed()
        {
            TypeBinding = null;
            SectionsBinding = null;

            base.OnDisposed();
        }
    }

    internal class HelpTopicTableViewSource
        : TableViewGroupedSource<HelpTopicsItemViewModel>
    {
        #region Constructors

        public HelpTopicTableViewSource(
            TableView<HelpTopicsItemViewModel> table)
            : base(table)
        {
        }

        #endregion

        public new HelpTopicTableView Table
        {
            get
            {
                return (HelpTopicTableView)base.Table;
            }
        }

        /// <summary>
        /// For example, Type Category with a one-element Sections array gives true; an empty or
        /// null array, or any other Type, gives false.
        /// </summary>
        protected override bool IsGrouped
        {
            get
            {
                var table = Table;

                return table.Type == HelpTopicType.Category && table.Sections != null && table.Sections.Length > 0;
            }
        }

        protected override string GetSectionKey(
            HelpTopicsItemViewModel item)
        {
            return item.Category;
        }

        protected override string[] GetSectionKeys()
        {
            return Table.Sections;
        }

        protected override void UpdateCell(
            TableViewCell cell,
            HelpTopicsItemViewModel item)
        {
            cell.DetailsTextFlow = MBTextFlow.WordWrapAndTruncateLastLine;
            cell.DetailsMaxLines = 2;

            // A new HelpTopicTypeToFontConverter is created on every cell update, and the text
            // font follows the item's Type through it.
            cell.UpdateTextFontBinding(item, "Type", new HelpTopicTypeToFontConverter());
            cell.UpdateTextBinding(item, "Title");
            cell.UpdateDetailsTextBinding(item, "Details");

            base.UpdateCell(cell, item);
        }
    }
}
