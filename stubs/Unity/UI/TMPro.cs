// Stands in for TextMeshPro (TMPro): text with <link> tags and link hit tests without layout.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        static readonly Regex linkTag = new Regex("<link=(?:\"([^\"]*)\"|'([^']*)'|([^>]*))>(.*?)</link>", RegexOptions.Singleline);
        static readonly Regex anyTag = new Regex("<[^>]*>");

        protected string m_text = "";
        public Rect screenRect;

        public virtual string text { get => m_text; set => m_text = value ?? ""; }

        public TMP_TextInfo textInfo
        {
            get
            {
                var links = new List<TMP_LinkInfo>();
                foreach (Match m in linkTag.Matches(m_text))
                {
                    string id = m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value;
                    links.Add(new TMP_LinkInfo(id, anyTag.Replace(m.Groups[4].Value, "")));
                }
                return new TMP_TextInfo { linkInfo = links.ToArray(), linkCount = links.Count };
            }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_TextInfo
    {
        public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];
        public int linkCount;
    }

    public struct TMP_LinkInfo
    {
        readonly string id, label;

        public TMP_LinkInfo(string id, string label) { this.id = id; this.label = label; }

        public string GetLinkID() => id;
        public string GetLinkText() => label;
    }

    public static class TMP_TextUtilities
    {
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            int n = text.textInfo.linkCount;
            Rect r = text.screenRect;
            if (n == 0 || r.width <= 0 || position.y < r.y || position.y > r.y + r.height) return -1;
            if (position.x < r.x || position.x > r.x + r.width) return -1;
            // Unlike TextMeshPro, which hit-tests each link's characters, this stub ignores camera
            // and splits screenRect into linkCount equal columns: width 300, 3 links, x offset 150
            // gives link 1.
            int i = (int)((position.x - r.x) / (r.width / n));
            return i < n ? i : n - 1;
        }
    }
}
