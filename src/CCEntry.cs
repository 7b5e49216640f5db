/*
 * Serializable record of one credited asset: its item name, author and link.
 */
using System;

[Serializable]
public class CCEntry
{
    public string _item;
    public string _author;
    public string _url;
}
