// Stand-in for the Firebase Realtime Database SDK: keeps the tree in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Firebase.Database
{
    public class FirebaseDatabase
    {
        public static FirebaseDatabase DefaultInstance { get; } = new FirebaseDatabase();

        // Leaves are long, double, string or bool; inner nodes Dictionary<string, object>.
        // No node is empty: null means "nothing here".
        private object root;
        private readonly List<Listener> listeners = new List<Listener>();

        public DatabaseReference RootReference
        {
            get { return new DatabaseReference(this, new string[0]); }
        }

        public DatabaseReference GetReference(string path)
        {
            return new DatabaseReference(this, SplitPath(path));
        }

        /// <summary>
        /// Reads JSON into the values SetValueAsync stores: Dictionary&lt;string, object&gt;, long,
        /// double, string, bool or null. Throws on text that is not JSON.
        /// </summary>
        public static object ParseJson(string json)
        {
            var reader = new JsonTextReader(new StringReader(json));
            reader.DateParseHandling = DateParseHandling.None;
            reader.FloatParseHandling = FloatParseHandling.Double;
            var token = JToken.ReadFrom(reader);
            if (reader.Read())
            {
                throw new JsonReaderException("Unexpected text after the JSON value.");
            }
            return FromToken(token);
        }

        private static object FromToken(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (var property in ((JObject)token).Properties())
                    {
                        dict[property.Name] = FromToken(property.Value);
                    }
                    return dict;
                case JTokenType.Array:
                    return token.Select(FromToken).ToList();
                case JTokenType.Integer:
                    return token.Value<long>();
                case JTokenType.Float:
                    return token.Value<double>();
                case JTokenType.String:
                    return token.Value<string>();
                case JTokenType.Boolean:
                    return token.Value<bool>();
                case JTokenType.Null:
                    return null;
                default:
                    throw new JsonReaderException("Unsupported JSON value: " + token.Type);
            }
        }

        internal static string[] SplitPath(string path)
        {
            // Keys are not checked here; the real SDK throws on paths holding '.', '#', '$', '['
            // or ']'.
            return (path ?? string.Empty).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        }

        internal object Find(string[] path)
        {
            object node = root;
            foreach (var key in path)
            {
                var dict = node as Dictionary<string, object>;
                if (dict == null || !dict.TryGetValue(key, out node))
                {
                    return null;
                }
            }
            return node;
        }

        internal void Write(string[] path, object value)
        {
            root = SetAt(root, path, 0, Normalize(value));
            foreach (var listener in listeners.ToList())
            {
                if (IsPrefix(listener.query.path, path) || IsPrefix(path, listener.query.path))
                {
                    Post(() => Deliver(listener));
                }
            }
        }

        private static object SetAt(object node, string[] path, int i, object value)
        {
            if (i == path.Length)
            {
                return value;
            }
            var dict = node as Dictionary<string, object> ?? new Dictionary<string, object>();
            object child;
            dict.TryGetValue(path[i], out child);
            child = SetAt(child, path, i + 1, value);
            if (child == null)
            {
                dict.Remove(path[i]);
            }
            else
            {
                dict[path[i]] = child;
            }
            return dict.Count == 0 ? null : dict;
        }

        /// <summary>
        /// Turns a value the game hands in into a stored one: whole numbers become long, other
        /// numbers double, dictionaries Dictionary&lt;string, object&gt;, lists dictionaries keyed
        /// "0", "1"...; nulls and empty dictionaries vanish.
        /// </summary>
        private static object Normalize(object value)
        {
            if (value == null || value is string || value is bool)
            {
                return value;
            }
            if (value is IDictionary)
            {
                var result = new Dictionary<string, object>();
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    var child = Normalize(entry.Value);
                    if (child != null)
                    {
                        result[entry.Key.ToString()] = child;
                    }
                }
                return result.Count == 0 ? null : result;
            }
            if (value is IList)
            {
                var list = (IList)value;
                var asDict = new Dictionary<string, object>();
                for (int i = 0; i < list.Count; i++)
                {
                    asDict[i.ToString()] = list[i];
                }
                // Such data always reads back as a dictionary here, while the real SDK's Value
                // gives a List for keys that run mostly consecutively from 0.
                return Normalize(asDict);
            }
            if (value is int || value is long || value is short || value is byte || value is sbyte
                || value is uint || value is ushort || value is ulong)
            {
                return Convert.ToInt64(value);
            }
            if (value is float || value is double || value is decimal)
            {
                double number = Convert.ToDouble(value);
                if (number == Math.Floor(number) && Math.Abs(number) < 9.2e18)
                {
                    return (long)number;
                }
                return number;
            }
            throw new ArgumentException("Firebase.Database cannot store a " + value.GetType().Name);
        }

        internal static object Copy(object value)
        {
            var dict = value as Dictionary<string, object>;
            if (dict == null)
            {
                return value;
            }
            var copy = new Dictionary<string, object>();
            foreach (var pair in dict)
            {
                copy[pair.Key] = Copy(pair.Value);
            }
            return copy;
        }

        private static bool DeepEquals(object a, object b)
        {
            var da = a as Dictionary<string, object>;
            var db = b as Dictionary<string, object>;
            if (da == null || db == null)
            {
                return Equals(a, b);
            }
            if (da.Count != db.Count)
            {
                return false;
            }
            foreach (var pair in da)
            {
                object other;
                if (!db.TryGetValue(pair.Key, out other) || !DeepEquals(pair.Value, other))
                {
                    return false;
                }
            }
            // A query's children come in order, so the order counts too.
            return da.Keys.SequenceEqual(db.Keys);
        }

        private static bool IsPrefix(string[] prefix, string[] path)
        {
            if (prefix.Length > path.Length)
            {
                return false;
            }
            for (int i = 0; i < prefix.Length; i++)
            {
                if (prefix[i] != path[i])
                {
                    return false;
                }
            }
            return true;
        }

        // ValueChanged handlers

        private class Listener
        {
            public Query query;
            public EventHandler<ValueChangedEventArgs> handler;
            public bool delivered;
            public object last;
        }

        internal void AddListener(Query query, EventHandler<ValueChangedEventArgs> handler)
        {
            if (handler == null)
            {
                return;
            }
            var listener = new Listener { query = query, handler = handler };
            listeners.Add(listener);
            Post(() => Deliver(listener));
        }

        internal void RemoveListener(Query query, EventHandler<ValueChangedEventArgs> handler)
        {
            int i = listeners.FindLastIndex(l => l.query == query && l.handler == handler);
            if (i >= 0)
            {
                listeners.RemoveAt(i);
            }
        }

        /// <summary>
        /// Hands the listener the current value, unless it is gone or already has that value.
        /// </summary>
        private void Deliver(Listener listener)
        {
            if (!listeners.Contains(listener))
            {
                return;
            }
            object value = listener.query.Read();
            if (listener.delivered && DeepEquals(value, listener.last))
            {
                return;
            }
            listener.delivered = true;
            listener.last = value;
            try
            {
                listener.handler(listener.query, new ValueChangedEventArgs(new DataSnapshot(Copy(value))));
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("Firebase.Database: a ValueChanged handler threw " + e);
            }
        }

        /// <summary>
        /// Events come later, as the real SDK's do: queued on the frame loop's task scheduler, the
        /// one the game's code runs in. Outside it (no frame loop) they come at once, never on
        /// another thread.
        /// </summary>
        private static void Post(Action action)
        {
            var scheduler = TaskScheduler.Current;
            if (scheduler == TaskScheduler.Default)
            {
                action();
            }
            else
            {
                Task.Factory.StartNew(action, CancellationToken.None, TaskCreationOptions.None, scheduler);
            }
        }
    }

    public class Query
    {
        internal readonly FirebaseDatabase database;
        internal readonly string[] path;
        private readonly string orderByChild;
        private readonly int limitToLast;

        internal Query(FirebaseDatabase database, string[] path, string orderByChild, int limitToLast)
        {
            this.database = database;
            this.path = path;
            this.orderByChild = orderByChild;
            this.limitToLast = limitToLast;
        }

        /// <summary>
        /// Each handler gets the value once it subscribes, then again after every change of it.
        /// </summary>
        public event EventHandler<ValueChangedEventArgs> ValueChanged
        {
            add { database.AddListener(this, value); }
            remove { database.RemoveListener(this, value); }
        }

        /// <summary>
        /// Children ordered by the value under key, ascending: missing first, then false, true,
        /// numbers, strings, objects; equal values by child name.
        /// </summary>
        public Query OrderByChild(string key)
        {
            return new Query(database, path, key, limitToLast);
        }

        /// <summary>
        /// Keeps the last count children in the query's order.
        /// </summary>
        public Query LimitToLast(int count)
        {
            return new Query(database, path, orderByChild, count);
        }

        internal object Read()
        {
            object node = database.Find(path);
            var dict = node as Dictionary<string, object>;
            if (dict == null || (orderByChild == null && limitToLast < 0))
            {
                return FirebaseDatabase.Copy(node);
            }
            IEnumerable<KeyValuePair<string, object>> children = dict.OrderBy(pair => pair.Key, StringComparer.Ordinal);
            if (orderByChild != null)
            {
                children = dict
                    .OrderBy(pair => ChildValue(pair.Value), Comparer<object>.Create(CompareValues))
                    .ThenBy(pair => pair.Key, StringComparer.Ordinal);
            }
            var kept = children.ToList();
            if (limitToLast >= 0 && kept.Count > limitToLast)
            {
                kept = kept.Skip(kept.Count - limitToLast).ToList();
            }
            var result = new Dictionary<string, object>();
            foreach (var pair in kept)
            {
                result[pair.Key] = FirebaseDatabase.Copy(pair.Value);
            }
            return result.Count == 0 ? null : result;
        }

        private object ChildValue(object child)
        {
            var dict = child as Dictionary<string, object>;
            object value = null;
            if (dict != null)
            {
                dict.TryGetValue(orderByChild, out value);
            }
            return value;
        }

        private static int Rank(object value)
        {
            if (value == null) return 0;
            if (value is bool) return (bool)value ? 2 : 1;
            if (value is long || value is double) return 3;
            if (value is string) return 4;
            return 5;
        }

        private static int CompareValues(object a, object b)
        {
            int rank = Rank(a).CompareTo(Rank(b));
            if (rank != 0)
            {
                return rank;
            }
            if (Rank(a) == 3)
            {
                return Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
            }
            if (Rank(a) == 4)
            {
                return string.CompareOrdinal((string)a, (string)b);
            }
            return 0;
        }
    }

    public class DatabaseReference : Query
    {
        internal DatabaseReference(FirebaseDatabase database, string[] path)
            : base(database, path, null, -1)
        {
        }

        public DatabaseReference Child(string pathString)
        {
            return new DatabaseReference(database, path.Concat(FirebaseDatabase.SplitPath(pathString)).ToArray());
        }

        /// <summary>
        /// Replaces the node with value (null removes it). Whole numbers read back as long, other
        /// numbers as double, dictionaries as Dictionary&lt;string, object&gt;.
        /// </summary>
        public Task SetValueAsync(object value)
        {
            try
            {
                database.Write(path, value);
            }
            catch (ArgumentException e)
            {
                return Task.FromException(e);
            }
            // Done at once here, after the listeners' events are posted; the real task completes
            // only once the server confirms the write.
            return Task.CompletedTask;
        }
    }

    public class DataSnapshot
    {
        private readonly object value;

        internal DataSnapshot(object value)
        {
            this.value = value;
        }

        public bool Exists
        {
            get { return value != null; }
        }

        /// <summary>
        /// long, double, string, bool, Dictionary&lt;string, object&gt;, or null when nothing is there.
        /// </summary>
        public object Value
        {
            get { return value; }
        }

        public string GetRawJsonValue()
        {
            return JsonConvert.SerializeObject(value);
        }
    }

    public class DatabaseError
    {
        public string Message { get; private set; }
    }

    public class ValueChangedEventArgs : EventArgs
    {
        internal ValueChangedEventArgs(DataSnapshot snapshot)
        {
            Snapshot = snapshot;
        }

        public DataSnapshot Snapshot { get; private set; }

        // The tree in memory never fails, so this stays null.
        public DatabaseError DatabaseError { get; private set; }
    }
}
