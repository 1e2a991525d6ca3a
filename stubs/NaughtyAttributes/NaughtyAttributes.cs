// Stand-in for NaughtyAttributes (no Unity editor here): the inspector attributes the scripts carry; they do nothing.
using System;

namespace NaughtyAttributes
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class ButtonAttribute : Attribute
    {
        public string Text { get; private set; }
        /// <summary>
        /// Takes only the label text; the NaughtyAttributes version also accepts an enable-mode
        /// argument.
        /// </summary>
        public ButtonAttribute(string text = null) { Text = text; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class ShowAssetPreviewAttribute : Attribute
    {
        public int Width { get; private set; }
        public int Height { get; private set; }
        public ShowAssetPreviewAttribute(int width = 64, int height = 64) { Width = width; Height = height; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class LabelAttribute : Attribute
    {
        public string Label { get; private set; }
        public LabelAttribute(string label) { Label = label; }
    }
}
