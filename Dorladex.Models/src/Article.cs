/*
 * Holds one news article as a change-notifying model whose setters raise PropertyChanged only when
 * a value actually differs. Merge copies an update's fields inside a change tracker, so callers
 * learn whether anything moved. Clone builds a fresh article and merges the source into it, so
 * cloning and merging share one path. Content is carried over only from detailed updates, and once
 * an article is detailed it stays detailed.
 */
using System;
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    /// <summary>
    /// A news article for the user. Equality uses Id only; articles sort by creation time, the
    /// newest first.
    /// </summary>
    public class Article : Model, IComparable<Article>, IEquatable<Article>, IMergeable<Article>, ICloneable<Article>
    {
        private string id;
        private string subject;
        private string summary;
        private string content;
        private string url;
        private string authorId;
        private string authorName;
        /// <summary>
        /// Created is the sort key; Updated is only stored and merged.
        /// </summary>
        private DateTime created;
        private DateTime updated;
        private bool read;
        private bool dismissed;
        private bool shared;
        /// <summary>
        /// Set once any detailed copy has been merged in, and Merge never clears it, so Content
        /// from an earlier detailed load survives later summary updates.
        /// </summary>
        private bool detailed;

        public Article()
        {
        }

        public string Id
        {
            get { return id; }
            set
            {
                // Comparing before assigning keeps unchanged values silent, which is what lets
                // Merge report false for an identical update.
                if (id != value)
                {
                    id = value;
                    OnPropertyChanged("Id");
                }
            }
        }

        public string Subject
        {
            get { return subject; }
            set
            {
                if (subject != value)
                {
                    subject = value;
                    OnPropertyChanged("Subject");
                }
            }
        }

        public string Summary
        {
            get { return summary; }
            set
            {
                if (summary != value)
                {
                    summary = value;
                    OnPropertyChanged("Summary");
                }
            }
        }

        public string Content
        {
            get { return content; }
            set
            {
                if (content != value)
                {
                    content = value;
                    OnPropertyChanged("Content");
                }
            }
        }

        public string Url
        {
            get { return url; }
            set
            {
                if (url != value)
                {
                    url = value;
                    OnPropertyChanged("Url");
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

        public string AuthorName
        {
            get { return authorName; }
            set
            {
                if (authorName != value)
                {
                    authorName = value;
                    OnPropertyChanged("AuthorName");
                }
            }
        }

        public DateTime Created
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

        public DateTime Updated
        {
            get { return updated; }
            set
            {
                if (updated != value)
                {
                    updated = value;
                    OnPropertyChanged("Updated");
                }
            }
        }

        public bool Read
        {
            get { return read; }
            set
            {
                if (read != value)
                {
                    read = value;
                    OnPropertyChanged("Read");
                }
            }
        }

        public bool Dismissed
        {
            get { return dismissed; }
            set
            {
                if (dismissed != value)
                {
                    dismissed = value;
                    OnPropertyChanged("Dismissed");
                }
            }
        }

        public bool Shared
        {
            get { return shared; }
            set
            {
                if (shared != value)
                {
                    shared = value;
                    OnPropertyChanged("Shared");
                }
            }
        }

        public bool Detailed
        {
            get { return detailed; }
            set
            {
                if (detailed != value)
                {
                    detailed = value;
                    OnPropertyChanged("Detailed");
                }
            }
        }

        public int CompareTo(Article other)
        {
            // A null other sorts before this article.
            if (other == null)
                return 1;
            // Negating reverses the order so the later Created sorts first. DateTime.CompareTo
            // gives -1, 0 or 1, so the negation cannot overflow; an article created an hour later
            // sorts above this one.
            int result = -Created.CompareTo(other.Created);
            if (result == 0)
                result = string.CompareOrdinal(Id, other.Id);
            return result;
        }

        public bool Equals(Article other)
        {
            if (other == null)
                return false;
            // string.Equals accepts nulls, so two articles whose Ids are both null count as equal.
            return string.Equals(Id, other.Id);
        }

        public Article Clone()
        {
            // Clone goes through Merge, so a source that is not detailed leaves the clone's
            // Content unset.
            var clone = new Article();
            clone.Merge(this);
            return clone;
        }

        /// <summary>
        /// The content only comes with detailed updates, so a summary update keeps it.
        /// </summary>
        public bool Merge(Article update)
        {
            if (update == null)
                throw new ArgumentNullException("update");
            // Every assignment below goes through a setter that notifies only on a real change,
            // and the result comes from the tracker's ChangeCount, read before the block ends.
            using (var tracker = GetTracker())
            {
                Id = update.Id;
                Subject = update.Subject;
                Summary = update.Summary;
                if (update.Detailed)
                    Content = update.Content;
                // Every field other than Content, including Read and Dismissed, is overwritten
                // even by a summary update.
                Url = update.Url;
                AuthorId = update.AuthorId;
                AuthorName = update.AuthorName;
                Created = update.Created;
                Updated = update.Updated;
                Read = update.Read;
                Dismissed = update.Dismissed;
                Shared = update.Shared;
                // OR keeps the flag sticky: a detailed article merged with a summary stays
                // detailed, which matches the Content it kept.
                Detailed = Detailed || update.Detailed;
                return tracker.ChangeCount > 0;
            }
        }
    }
}
