using System.Collections.Generic;

namespace Ixtarex.Util
{
    public class RequesterList<T>
    {
        /// <summary>
        /// A SortedSet needs a comparable T and holds each requester once, so repeated Requests
        /// need only one Return.
        /// </summary>
        SortedSet<T> hashSet = new SortedSet<T>();

        public int Count => hashSet.Count;

        public bool IsEmpty => hashSet.Count == 0;

        public bool HasRequesters => hashSet.Count > 0;

        public bool Contains(T requester) => hashSet.Contains(requester);

        public void Request(T requester)
        {
            hashSet.Add(requester);
        }

        public void Return(T requester)
        {
            hashSet.Remove(requester);
        }

        /// <summary>
        /// A false status requests, a true one returns; true when that turned the list from empty
        /// to requested or back.
        /// </summary>
        public bool SetStatus(T requester, bool status)
        {
            bool wasEmpty = IsEmpty;
            if (status)
                Return(requester);
            else
                Request(requester);
            return wasEmpty != IsEmpty;
        }
    }
}
