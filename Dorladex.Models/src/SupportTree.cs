/*
 * A support flow: an array of steps plus metadata (id, type, author, creation time, published
 * flag). Steps are found by linear search over the array, either by their string Id or by their
 * Start flag. Every property setter raises a change notification only on a real change, and Items
 * compares arrays by reference. Merge copies all six properties from another tree inside a change
 * tracker and reports whether any changed. Clone merges into a blank tree, then replaces the
 * shared Items reference with the result of ArrayUtility.Clone.
 */
using System.Linq;
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    public class SupportTree : Model, IMergeable<SupportTree>, ICloneable<SupportTree>
    {
        #region Fields

        private string id;
        private SupportTreeType type;
        private SupportTreeItem[] items;
        private System.DateTime created;
        private string authorId;
        private bool published;

        #endregion

        #region Constructors

        public SupportTree()
        {
        }

        #endregion

        #region Public Properties

        public string Id
        {
            get { return id; }
            set
            {
                if (id != value)
                {
                    id = value;
                    OnPropertyChanged("Id");
                }
            }
        }

        public SupportTreeType Type
        {
            get { return type; }
            set
            {
                if (type != value)
                {
                    type = value;
                    OnPropertyChanged("Type");
                }
            }
        }

        public SupportTreeItem[] Items
        {
            get { return items; }
            set
            {
                // The comparison is by reference: a new array with identical items still raises a
                // notification, and changing elements in place raises none.
                if (items != value)
                {
                    items = value;
                    OnPropertyChanged("Items");
                }
            }
        }

        public string AuthorId
        {
            get { return authorId; }
            set
            {
                if (authorId != value)
                {
                    authorId = value;
                    OnPropertyChanged("AuthorId");
                }
            }
        }

        public System.DateTime Created
        {
            get { return created; }
            set
            {
                if (created != value)
                {
                    created = value;
                    OnPropertyChanged("Created");
                }
            }
        }

        public bool Published
        {
            get { return published; }
            set
            {
                if (published != value)
                {
                    published = value;
                    OnPropertyChanged("Published");
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Items must not be null, or FirstOrDefault throws ArgumentNullException. With duplicate
        /// ids the first match in array order wins. The result is null when no item matches.
        /// </summary>
        public SupportTreeItem GetById(string id)
        {
            return items.FirstOrDefault(i => i.Id == id);
        }

        public SupportTreeItem GetFirstItem()
        {
            // Returns the first item in array order whose Start is true, or null if there is none.
            return items.FirstOrDefault(i => i.Start);
        }

        public SupportTree Clone()
        {
            var clone = new SupportTree();
            clone.Merge(this);
            // The assignment goes through the Items setter, so the clone raises a notification
            // when the returned array is a different reference.
            clone.Items = ArrayUtility.Clone(clone.Items);
            return clone;
        }

        #endregion

        #region IMergeable<SupportTree> Members

        /// <summary>
        /// The tree argument must not be null. Items is copied by reference here, so after a merge
        /// both trees share one array.
        /// </summary>
        public bool Merge(SupportTree tree)
        {
            using (var tracker = GetTracker())
            {
                AuthorId = tree.AuthorId;
                Created = tree.Created;
                Id = tree.Id;
                Type = tree.Type;
                Items = tree.Items;
                Published = tree.Published;

                return tracker.ChangeCount > 0;
            }
        }

        #endregion
    }
}
