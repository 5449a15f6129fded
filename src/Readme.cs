using System;
using UnityEngine;

// The Readme class is a ScriptableObject that holds a collection of sections,
// each with a heading and text.
public class Readme : ScriptableObject
{
    // use the native Unity inspector so these fields are self-explanatory
    public Texture2D icon;
    /// <summary>
    /// Nothing here validates its fields, so code reading this asset must cope with a null or blank
    /// title, sections, link text or url.
    /// </summary>
    public string title;

    // Section class holds the heading, text, link text and url of a section
    // in the Readme.
    [Serializable]
    public class Section
    {
        // use the native Unity inspector so these fields are self-explanatory
        public string heading, text, linkText, url;
    }

    // Sections is an array of Section objects that holds the sections in the
    // Readme.
    public Section[] sections;

    // loadedLayout is a boolean that keeps track of whether the embedded
    // layout has been loaded
    public bool loadedLayout;
}
