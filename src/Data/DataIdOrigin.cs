/*
 * Empty marker attribute; GameData puts it on its Id backing field.
 */
using System;

namespace Data
{
    public class DataIdOrigin : Attribute
    {
        
    }
}
