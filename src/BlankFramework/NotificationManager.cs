/*
 * Synchronous in-process publish/subscribe. Observers register a handler for a notification name
 * together with a filter, and posting calls every handler whose name and filter both match, in
 * registration order, on the caller's thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BlankFramework
{
    /// <summary>
    /// 通知：观察者按通知名称与过滤器接收
    /// </summary>
    public class NotificationManager
    {
        public static readonly NotificationManager Instance = new NotificationManager();
        private readonly List<(string name, string filter, Action<object> handler)> _observers = new List<(string, string, Action<object>)>();

        public void AddObserver(string name, string filter, Action<object> handler)
        {
            // The same name, filter and handler triple is stored only once. Delegates compare
            // equal when they share target and method.
            if (!_observers.Contains((name, filter, handler)))
            {
                _observers.Add((name, filter, handler));
            }
        }

        public void RemoveObserver(string name, Action<object> handler)
        {
            // Removes this handler for the name under every filter.
            _observers.RemoveAll(o => o.name == name && o.handler == handler);
        }

        public void PostNotification(string name, object data, string filter)
        {
            // ToList takes a snapshot, so handlers can add or remove observers while a post is in
            // progress.
            foreach (var observer in _observers.Where(o => o.name == name && o.filter == filter).ToList())
            {
                observer.handler(data);
            }
        }
    }
}
