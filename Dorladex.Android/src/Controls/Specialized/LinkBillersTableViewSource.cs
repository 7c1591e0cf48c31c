/*
 * Feeds biller view models into a grouped table and splits them into a linked and an unlinked
 * section by their IsSynced flag. The base source gets each item's section from GetSectionKey and
 * the full key list from GetSectionKeys. It calls UpdateCell to bind a cell to one biller. The
 * three converters are created once per source and shared by every cell it binds. Only the logo
 * converter is released when the source is disposed.
 */
using System;

using Android.Views;
using Android.Widget;

using Dorladex;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels;
using Dorladex.ViewModels.Start;
using System.Collections.Generic;

namespace Dorladex.Controls.Specialized
{
    internal class LinkBillersTableViewSource : DynamicTableViewGroupedSource<LinkBillersBillerViewModel>
    {
        private CachedLogoToImageConverter converterLogo;
        private readonly SyncStatusToAdornerImageConverter converterAdorner;
        private readonly SyncStatusToAdornerRotatingConverter converterAdornerRotating;

        public LinkBillersTableViewSource(TableView<LinkBillersBillerViewModel> table) : base(table)
        {
            converterAdorner = new SyncStatusToAdornerImageConverter();
            converterAdornerRotating = new SyncStatusToAdornerRotatingConverter();
            converterLogo = new CachedLogoToImageConverter();
        }

        protected override bool IsGrouped
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// These are the only two keys, and GetSectionKey only ever returns one of them, so every
        /// biller falls into a listed section.
        /// </summary>
        private static readonly String[] Sections = { Strings.LinkedBillsTitle, Strings.UnlinkedBillsTitle };

        protected override String GetSectionKey(LinkBillersBillerViewModel item)
        {
            return item.IsSynced ? Strings.LinkedBillsTitle : Strings.UnlinkedBillsTitle;
        }

        /// <summary>
        /// Only the linked section has an entry, so the unlinked section is not listed as
        /// collapsable; the value 2 is passed to the base as it stands.
        /// </summary>
        protected override Dictionary<String, Int32> GetCollapsableGroups()
        {
            Dictionary<String, Int32> dictionary = new Dictionary<String, Int32>();

            dictionary.Add(Strings.LinkedBillsTitle, 2);

            return dictionary;
        }

        protected override String[] GetSectionKeys()
        {
            return Sections;
        }

     
        /// <summary>
        /// Every binding, colour and visibility flag is set explicitly on each call, and the base
        /// update runs last, after the cell is fully configured.
        /// </summary>
        protected override void UpdateCell(TableViewCell cell, LinkBillersBillerViewModel biller)
        {
            cell.AdornerImagePadding = new MBThickness(10.0f, 0.0f, 0.0f, 10.0f);
            cell.BackgroundColor = Colors.TableViewCellBackground;
            cell.BackgroundPressColor = Colors.TableViewCellPressBackground;
            // The adorner image depends on both SyncStatus and Type, so the two bindings are
            // combined and fed through one converter.
            cell.AdornerImageBinding = new MultiBinding(new Binding[] { new Binding(biller, "SyncStatus"), new Binding(biller, "Type") }, converterAdorner);
            cell.UpdateDetailsTextBinding(biller, "Details");
            cell.UpdateImageBinding(biller, "Logo", converterLogo);
            
            // The same SyncStatus also decides whether the adorner spins, through a separate
            // converter from the one that picks the image.
            cell.UpdateIsAdornerImageRotatingBinding(biller, "SyncStatus", converterAdornerRotating);
            cell.UpdateTextBinding(biller, "Title");
            cell.IsAnnotationImageVisible = false;
            cell.IsAdornerBarVisible = false;
            cell.IsAdornerImageCentered = false;
            cell.IsAdornerTextVisible = false;
            cell.TextFont = Fonts.FontMediumNarrowBold;
            cell.View.PaletteColor = Colors.TableViewCellBackground;

            base.UpdateCell(cell, biller);
        }

        /// <summary>
        /// Billers match by Id alone, so two view model instances with the same Id count as the
        /// same item even if their other fields differ.
        /// </summary>
        protected override bool IsSameItem(LinkBillersBillerViewModel item1, LinkBillersBillerViewModel item2)
        {
            return(item1.Id == item2.Id);
        }

        protected override void UpdatePanel(DynamicTableViewCell cell, LinkBillersBillerViewModel item)
        {
        }

        protected override MBTableViewCellStyle GetItemStyle(int position)
        {
            return(MBTableViewCellStyle.Default);
        }

        /// <summary>
        /// The field is nulled after disposal, so a second call skips the dispose.
        /// </summary>
        protected override void OnDisposed()
        {
            if (converterLogo != null)
            {
                converterLogo.Dispose();
                converterLogo = null;
            }

            base.OnDisposed();
        }
    }
}
