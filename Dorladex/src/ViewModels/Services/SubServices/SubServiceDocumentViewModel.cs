/*
 * Wraps one Document for display in the statements list; the document is fixed at construction and
 * DocumentDate shows its Name.
 */
using Dorladex.Collections;
using Dorladex.Models;

namespace Dorladex.ViewModels.Services.SubServices
{
    public class SubServiceDocumentViewModel : ViewModel
    {
        private readonly Document document;
        public SubServiceDocumentViewModel(Document document)
        {
            this.document = document;
        }

        #region Properties
        public Document Document
        {
            get
            {
                return document;
            }
        }

        public string DocumentDate
        {
            get
            {
                return document.Name;
            }
        }
        #endregion
    }
}
