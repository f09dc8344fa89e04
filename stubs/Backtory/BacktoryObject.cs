// Stand-in for the Backtory backend SDK: records (BacktoryObject) and queries over them (BacktoryQuery).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Backtory.Core.Public
{
    public class BacktoryObject
    {
        readonly string className;
        readonly Dictionary<string, object> data = new Dictionary<string, object>();
        readonly HashSet<string> sets = new HashSet<string>();
        readonly Dictionary<string, long> increments = new Dictionary<string, long>();

        public BacktoryObject(string className)
        {
            this.className = className;
        }

        internal BacktoryObject(string className, string objectId, Dictionary<string, object> record) : this(className)
        {
            ObjectId = objectId;
            foreach (var field in record)
            {
                data[field.Key] = field.Value;
            }
        }

        /// <summary>The record's id; given at the first save.</summary>
        public string ObjectId { get; private set; }

        /// <summary>True while there are changes the server has not stored.</summary>
        public bool IsDirty
        {
            get { return sets.Count > 0 || increments.Count > 0; }
        }

        public object this[string key]
        {
            get { return data[key]; }
            set
            {
                data[key] = value;
                sets.Add(key);
                increments.Remove(key);
            }
        }

        public bool ContainsKey(string key)
        {
            return data.ContainsKey(key);
        }

        public T Get<T>(string key)
        {
            object value = data[key];
            if (value is T typed)
            {
                return typed;
            }
            return value == null ? default(T) : (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        /// <summary>Adds to a number field (a missing one counts as 0); the server adds it to its own value on save.</summary>
        public void Increment(string key, int amount = 1)
        {
            object current;
            data.TryGetValue(key, out current);
            data[key] = Add(current, amount);
            if (!sets.Contains(key))
            {
                increments[key] = increments.GetValueOrDefault(key) + amount;
            }
        }

        static object Add(object current, long amount)
        {
            if (current is double || current is float)
            {
                return Convert.ToDouble(current) + amount;
            }
            long sum = (current == null ? 0 : Convert.ToInt64(current, CultureInfo.InvariantCulture)) + amount;
            return sum >= int.MinValue && sum <= int.MaxValue ? (object)(int)sum : sum;
        }

        /// <summary>Creates the record on the first save, else sends the changed fields and the increments.</summary>
        public void SaveInBackground(Action<IBacktoryResponse> callback)
        {
            if (ObjectId == null)
            {
                ObjectId = BacktoryServer.NewId();
                sets.UnionWith(data.Keys);
                increments.Clear();
            }
            string id = ObjectId;
            var sent = sets.ToDictionary(k => k, k => data[k]);
            var added = new Dictionary<string, long>(increments);
            sets.Clear();
            increments.Clear();
            BacktoryServer.Answer(callback, () =>
            {
                var records = BacktoryServer.Class(className);
                Dictionary<string, object> record;
                if (!records.TryGetValue(id, out record))
                {
                    record = new Dictionary<string, object> { ["createdAt"] = BacktoryServer.Now() };
                    records[id] = record;
                }
                foreach (var field in sent)
                {
                    record[field.Key] = field.Value;
                }
                foreach (var field in added)
                {
                    object current;
                    record.TryGetValue(field.Key, out current);
                    record[field.Key] = Add(current, field.Value);
                    if (!sets.Contains(field.Key) && !increments.ContainsKey(field.Key))
                    {
                        data[field.Key] = record[field.Key];
                    }
                }
                record["updatedAt"] = BacktoryServer.Now();
                data["createdAt"] = record["createdAt"];
                data["updatedAt"] = record["updatedAt"];
                BacktoryServer.Save();
                return BacktoryServer.Ok<object>(null);
            }, () =>
            {
                foreach (string key in sent.Keys)
                {
                    if (sets.Add(key))
                    {
                        increments.Remove(key);
                    }
                }
                foreach (var field in added)
                {
                    if (!sets.Contains(field.Key))
                    {
                        increments[field.Key] = increments.GetValueOrDefault(field.Key) + field.Value;
                    }
                }
            });
        }

        public void DeleteInBackground(Action<IBacktoryResponse> callback)
        {
            string id = ObjectId;
            BacktoryServer.Answer(callback, () =>
            {
                if (id == null || !BacktoryServer.Class(className).Remove(id))
                {
                    return BacktoryServer.Error<object>(404, "Object not found");
                }
                BacktoryServer.Save();
                if (ObjectId == id)
                {
                    ObjectId = null;
                }
                return BacktoryServer.Ok<object>(null);
            });
        }
    }

    public class BacktoryQuery
    {
        readonly string className;
        readonly List<Tuple<string, int, object>> conditions = new List<Tuple<string, int, object>>();
        string orderKey;
        int limit = -1;

        public BacktoryQuery(string className)
        {
            this.className = className;
        }

        public BacktoryQuery WhereGreaterThan(string key, object value)
        {
            conditions.Add(Tuple.Create(key, 1, value));
            return this;
        }

        public BacktoryQuery WhereLessThan(string key, object value)
        {
            conditions.Add(Tuple.Create(key, -1, value));
            return this;
        }

        public BacktoryQuery OrderByDescending(string key)
        {
            orderKey = key;
            return this;
        }

        public BacktoryQuery Limit(int count)
        {
            limit = count;
            return this;
        }

        public void GetInBackground(string objectId, Action<IBacktoryResponse<BacktoryObject>> callback)
        {
            BacktoryServer.Answer(callback, () =>
            {
                Dictionary<string, object> record;
                if (objectId == null || !BacktoryServer.Class(className).TryGetValue(objectId, out record))
                {
                    return BacktoryServer.Error<BacktoryObject>(404, "Object not found");
                }
                return BacktoryServer.Ok(new BacktoryObject(className, objectId, record));
            });
        }

        public void FindInBackground(Action<IBacktoryResponse<IList<BacktoryObject>>> callback)
        {
            var where = conditions.ToList();
            string order = orderKey;
            int count = limit;
            BacktoryServer.Answer(callback, () =>
            {
                IEnumerable<KeyValuePair<string, Dictionary<string, object>>> found = BacktoryServer.Class(className)
                    .Where(r => where.All(c => r.Value.ContainsKey(c.Item1) && Compare(r.Value[c.Item1], c.Item3) * c.Item2 > 0));
                if (order != null)
                {
                    found = found.OrderByDescending(r => r.Value.GetValueOrDefault(order), Comparer<object>.Create(Compare));
                }
                if (count >= 0)
                {
                    found = found.Take(count);
                }
                IList<BacktoryObject> list = found.Select(r => new BacktoryObject(className, r.Key, r.Value)).ToList();
                return BacktoryServer.Ok(list);
            });
        }

        static int Compare(object a, object b)
        {
            if (a == null || b == null)
            {
                return a == null ? (b == null ? 0 : -1) : 1;
            }
            if ((a is int || a is long || a is float || a is double) && (b is int || b is long || b is float || b is double))
            {
                return Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
            }
            return string.CompareOrdinal(Convert.ToString(a, CultureInfo.InvariantCulture), Convert.ToString(b, CultureInfo.InvariantCulture));
        }
    }
}
