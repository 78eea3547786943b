/*
 * The static constructor maps every TagType value to its name once. GetTag reads that map, so a
 * value outside the enum throws KeyNotFoundException.
 */
using System;
using System.Collections.Generic;

public static class TagManager
{
    private static readonly Dictionary<TagType, string> _tags;

    static TagManager()
    {
        _tags = new Dictionary<TagType, string>();

        foreach (TagType tagType in Enum.GetValues(typeof(TagType)))
            _tags[tagType] = tagType.ToString();
    }

    public static string GetTag(TagType tagType)
    {
        return _tags[tagType];
    }
}
