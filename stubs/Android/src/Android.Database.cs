// Stands in for Mono.Android: Android.Database (cursors, content and data-set observers).
using System;
using Android.OS;
using Android.Runtime;

namespace Android.Database
{
    public interface ICursor : IJavaObject
    {
        int ColumnCount { get; }
        int Count { get; }
        int Position { get; }
        bool IsClosed { get; }
        bool MoveToFirst();
        bool MoveToNext();
        bool MoveToPosition(int position);
        int GetColumnIndex(string columnName);
        string GetColumnName(int columnIndex);
        string GetString(int columnIndex);
        long GetLong(int columnIndex);
        int GetInt(int columnIndex);
        double GetDouble(int columnIndex);
        bool IsNull(int columnIndex);
        void Close();
    }

    public class CursorIndexOutOfBoundsException : Java.Lang.RuntimeException
    {
        public CursorIndexOutOfBoundsException(string message) : base(message) { }
    }

    /// <summary>Receives change notices for content; on the handler's looper when it was given one.</summary>
    public abstract class ContentObserver : Java.Lang.Object
    {
        private readonly Handler handler;

        protected ContentObserver(Handler handler)
        {
            this.handler = handler;
        }

        protected ContentObserver(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public virtual void OnChange(bool selfChange)
        {
        }

        public virtual void OnChange(bool selfChange, Android.Net.Uri uri)
        {
            OnChange(selfChange);
        }

        public void DispatchChange(bool selfChange, Android.Net.Uri uri)
        {
            if (handler == null)
            {
                OnChange(selfChange, uri);
            }
            else
            {
                handler.Post(() => OnChange(selfChange, uri));
            }
        }
    }

    public abstract class DataSetObserver : Java.Lang.Object
    {
        public virtual void OnChanged()
        {
        }

        public virtual void OnInvalidated()
        {
        }
    }
}
