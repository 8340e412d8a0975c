/*
 * Maps release_notes.xml to a root that holds repeated ReleaseNote elements. Each entry has types,
 * an optional date, a version, and a title and description in three languages.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace ObroRio.OssAccess.Domain.Devices.Entities.Update;

public class ReleaseNoteEntry
{
    /// <summary>
    /// Serialized as a Types element that holds one Type element per entry.
    /// </summary>
    [XmlArrayItem("Type")]
    public List<string> Types { get; set; } = new();

    public DateTime? Date { get; set; }

    public TranslatedText? Title { get; set; }

    public string Version { get; set; } = string.Empty;

    public TranslatedText? Description { get; set; }

    /// <summary>
    /// The names the release note views read the title and the description by.
    /// </summary>
    [XmlIgnore]
    public TranslatedText? Headline => Title;

    [XmlIgnore]
    public TranslatedText? Content => Description;
}

[XmlRoot("ReleaseNotes")]
public class ReleaseNotes
{
    public static string GetXmlFileName() => "release_notes.xml";

    [XmlElement("ReleaseNote")]
    public ReleaseNoteEntry[]? ReleaseNoteList { get; set; }
}
