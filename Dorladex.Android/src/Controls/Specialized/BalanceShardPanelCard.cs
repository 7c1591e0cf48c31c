/*
 * Extends BalanceShardPanel with credit and outstanding text for card balances by giving the base
 * an MBBalanceShardPanelCard view, so the inherited tap wiring and bindings still apply.
 * CreditText and OutstandingText pass through to that view with a change guard. Their bindings
 * follow the same pattern as the base panel: own the binding, dispose the old one, retarget in
 * place. OnDisposed releases the two extra bindings before the base releases its own.
 */
using System;

using Dorladex;
using Dorladex.Data;


namespace Dorladex.Controls.Specialized
{

    internal class BalanceShardPanelCard
        : BalanceShardPanel
    {
        #region Bindings

        private Binding
            creditTextBinding;

        private Binding
            outstandingTextBinding;

        #endregion

        #region Constructors

        /// <summary>
        /// Uses the base's protected constructor, so base.View returns this card view and the cast
        /// in View below holds.
        /// </summary>
        public BalanceShardPanelCard(
            DynamicTableViewCell cell)
            : base(new MBBalanceShardPanelCard(cell.View))
        {
        }

        #endregion
        
        #region Properties

        /// <summary>
        /// Hides the inherited View properties; the cast cannot fail because the only constructor
        /// passes an MBBalanceShardPanelCard.
        /// </summary>
        public new MBBalanceShardPanelCard View
        {
            get
            {
                return (MBBalanceShardPanelCard)base.View;
            }
        }

        /// <summary>
        /// Backed only by View.CreditText; assigning an equal value raises no notification.
        /// </summary>
        public string CreditText
        {
            get
            {
                return View.CreditText;
            }
            set
            {
                if (View.CreditText != value)
                {
                    View.CreditText = value;

                    OnPropertyChanged("CreditText");
                }
            }
        }

        /// <summary>
        /// Replacing the binding disposes the old one; a new one is aimed at CreditText and updated
        /// right away.
        /// </summary>
        public Binding CreditTextBinding
        {
            get
            {
                return creditTextBinding;
            }
            set
            {
                if (creditTextBinding != value)
                {
                    if (creditTextBinding != null) creditTextBinding.Dispose();

                    creditTextBinding = value;

                    if (creditTextBinding != null)
                    {
                        creditTextBinding.Target = this;
                        creditTextBinding.TargetPath = "CreditText";
                        creditTextBinding.UpdateTarget();
                    }

                    OnPropertyChanged("CreditTextBinding");
                }
            }
        }

        /// <summary>
        /// Backed only by View.OutstandingText, with the same change guard.
        /// </summary>
        public string OutstandingText
        {
            get
            {
                return View.OutstandingText;
            }
            set
            {
                if (View.OutstandingText != value)
                {
                    View.OutstandingText = value;

                    OnPropertyChanged("OutstandingText");
                }
            }
        }

        /// <summary>
        /// Owned binding targeting OutstandingText; disposal and immediate refresh work as for
        /// CreditTextBinding.
        /// </summary>
        public Binding OutstandingTextBinding
        {
            get
            {
                return outstandingTextBinding;
            }
            set
            {
                if (outstandingTextBinding != value)
                {
                    if (outstandingTextBinding != null) outstandingTextBinding.Dispose();

                    outstandingTextBinding = value;

                    if (outstandingTextBinding != null)
                    {
                        outstandingTextBinding.Target = this;
                        outstandingTextBinding.TargetPath = "OutstandingText";
                        outstandingTextBinding.UpdateTarget();
                    }

                    OnPropertyChanged("OutstandingTextBinding");
                }
            }
        }

        #endregion

        #region Methods

        public void UpdateCreditTextBinding(
            object source,
            string sourcePath)
        {
            UpdateCreditTextBinding(source, sourcePath, null);
        }

        /// <summary>
        /// The first call creates the binding through CreditTextBinding. Later calls retarget it in
        /// place and refresh it. The two-argument overload passes null, which clears any earlier
        /// converter.
        /// </summary>
        public void UpdateCreditTextBinding(
            object source,
            string sourcePath,
            IValueConverter converter)
        {
            if (creditTextBinding == null)
            {
                CreditTextBinding = new Binding()
                {
                    Converter = converter,
                    Source = source,
                    SourcePath = sourcePath
                };
            }
            else
            {
                creditTextBinding.Converter = converter;
                creditTextBinding.Source = source;
                creditTextBinding.SourcePath = sourcePath;
                creditTextBinding.UpdateTarget();
            }
        }

        public void UpdateOutstandingTextBinding(
            object source,
            string sourcePath)
        {
            UpdateOutstandingTextBinding(source, sourcePath, null);
        }

        /// <summary>
        /// Create-or-retarget for OutstandingText, the same as UpdateCreditTextBinding.
        /// </summary>
        public void UpdateOutstandingTextBinding(
            object source,
            string sourcePath,
            IValueConverter converter)
        {
            if (outstandingTextBinding == null)
            {
                OutstandingTextBinding = new Binding()
                {
                    Converter = converter,
                    Source = source,
                    SourcePath = sourcePath,
                };
            }
            else
            {
                outstandingTextBinding.Converter = converter;
                outstandingTextBinding.Source = source;
                outstandingTextBinding.SourcePath = sourcePath;
                outstandingTextBinding.UpdateTarget();
            }
        }

        /// <summary>
        /// Clears the card's own two bindings first, then lets BalanceShardPanel dispose its
        /// bindings and unhook the tap handlers.
        /// </summary>
        protected override void OnDisposed()
        {
            CreditTextBinding = null;
            OutstandingTextBinding = null;

            base.OnDisposed();
        }

        #endregion
    }
}
