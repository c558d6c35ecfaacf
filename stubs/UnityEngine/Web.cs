// Stand-in for the Unity engine's WWW and WWWForm: real HTTP with HttpClient, a form POST when given a
// form, else GET; isDone once the answer is in, then text, bytes, error and a blank texture.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }

    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        readonly Task task;
        public string url;
        public string text = "";
        public byte[] bytes = new byte[0];
        public string error;

        public WWW(string url) : this(url, null) { }
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            task = Fetch(form);
        }
        async Task Fetch(WWWForm form)
        {
            try
            {
                HttpResponseMessage r = form == null ? await client.GetAsync(url)
                    : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                bytes = await r.Content.ReadAsByteArrayAsync();
                text = System.Text.Encoding.UTF8.GetString(bytes);
                if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }
        public bool isDone { get { return task.IsCompleted; } }
        public Texture2D texture { get { return new Texture2D(); } }
    }
}
