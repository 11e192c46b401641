// Stand-in for the native share sheet plug-in (NativeShare): sharing prints the title and files.
using System;
using System.Collections.Generic;

public class NativeShare
{
    private readonly List<string> files = new List<string>();
    private string title = string.Empty;

    public NativeShare AddFile(string filePath, string mime = null)
    {
        if (!string.IsNullOrEmpty(filePath))
            files.Add(filePath);
        return this;
    }

    public NativeShare SetTitle(string title)
    {
        this.title = title ?? string.Empty;
        return this;
    }

    // Prints "share: TITLE FILES" (files separated by spaces; no title part when none was set).
    public void Share()
    {
        List<string> parts = new List<string>();
        if (title.Length > 0)
            parts.Add(title);
        parts.AddRange(files);
        Console.WriteLine("share: " + string.Join(" ", parts));
    }
}
