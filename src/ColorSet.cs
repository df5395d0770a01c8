/*
 * Pairs a Color32 with a class-name string, set by the constructor and read through properties;
 * the name field is also public.
 */
using UnityEngine;

public class ColorSet
{
    private Color32 _color;
    public string _clsName;

    public ColorSet(Color32 color, string clsName)
    {
        this._color = color;
        this._clsName = clsName;
    }

    public Color32 color
    {
        get { return _color; }
    }


    public string clsName
    {
        get { return _clsName; }
    }
}
