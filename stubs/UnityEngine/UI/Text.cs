// Stand-in for Unity's UnityEngine.UI.Text (plain; holds its text and colour, draws nothing).
using System;

namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        [SerializeField] private string m_Text = String.Empty;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? String.Empty; } }
    }
}
