/*
 * Holds serializable data only: an icon, a title, sections that each have a heading, text, link
 * text and url, and a loadedLayout flag.
 */
using UnityEngine;
using System;

public class Readme : ScriptableObject
{
    public Texture2D icon;
    public string title;
    public Section[] sections;
    public bool loadedLayout;

    [Serializable]
    public class Section
    {
        public string heading, text, linkText, url;
    }
}
