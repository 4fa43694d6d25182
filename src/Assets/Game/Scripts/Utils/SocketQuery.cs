/*
 * Sends a UDP request and waits for one reply, with Create setting up a persistent object and its
 * completion callback. Each frame, Update starts an attempt on a background task, checks whether
 * it has finished, or drops it after the timeout and moves on to the next attempt. Attempts go to
 * the hosts in turn. A reply is written back into data and completes with success; when the
 * attempts run out, the query completes with failure. Complete destroys the object and then calls
 * the callback.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;

namespace LorvaTor.Web {
    public class SocketQuery : MonoBehaviour {
        public string[] hosts;
        public int port;
        public byte[] data;
        public int retries;
        public float timeout = 3f;
        public bool success;

        private Action<SocketQuery> onComplete;
        private Task<byte[]> task;
        private DateTime started;
        private int attempt;

        public static SocketQuery Create(string[] hosts, int port, byte[] data, Action<SocketQuery> onComplete) {
            var query = new GameObject("SocketQuery").AddComponent<SocketQuery>();
            DontDestroyOnLoad(query.gameObject);
            query.hosts = hosts;
            query.port = port;
            query.data = data;
            query.onComplete = onComplete;
            return query;
        }

        private void Update() {
            if(task == null) {
                // The attempt count starts at 0, so retries = 2 allows attempts 0, 1 and 2, three
                // in all. An empty host list fails at once.
                if(attempt > retries || hosts.Length == 0) {
                    Complete(false);
                    return;
                }
                // Hosts rotate by attempt: with two hosts, attempts 0, 1 and 2 go to hosts 0, 1
                // and 0.
                var host = hosts[attempt % hosts.Length];
                // The task gets its own copy of the request, because data is overwritten with the
                // reply.
                var request = (byte[])data.Clone();
                started = DateTime.UtcNow;
                task = Task.Run(() => Send(host, request));
            } else if(task.Status == TaskStatus.RanToCompletion) {
                // The reply overwrites data in place, cut to data's length. A shorter reply leaves
                // the request's remaining bytes in place.
                Array.Copy(task.Result, data, Math.Min(task.Result.Length, data.Length));
                Complete(true);
            } else if(task.IsCompleted || (DateTime.UtcNow - started).TotalSeconds >= timeout) {
                task = null;
                attempt++;
            }
        }

        private byte[] Send(string host, byte[] request) {
            using(var client = new UdpClient()) {
                // Receive throws once this many milliseconds pass without a reply, and that faults
                // the task.
                client.Client.ReceiveTimeout = (int)(timeout * 1000);
                client.Connect(host, port);
                client.Send(request, request.Length);
                var remote = new IPEndPoint(IPAddress.Any, 0);
                return client.Receive(ref remote);
            }
        }

        private void Complete(bool success) {
            this.success = success;
            // Destroy takes effect only at the end of the frame, so the callback can still read
            // this component's fields.
            Destroy(gameObject);
            if(onComplete != null) {
                onComplete(this);
            }
        }
    }
}
