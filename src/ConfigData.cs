/*
 * Defines the base class for config rows, the attribute that ties a row class to its table, and a
 * composite key type compared element by element. Row classes override Key to build a CKey from
 * their key columns. CKeyCompare supplies the same equality as an IEqualityComparer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;
using System;

[System.AttributeUsage(System.AttributeTargets.Class)]
public class DataAttribute : System.Attribute
{
    public object Table;

    public DataAttribute()
	{        
    }

    public string TableName
    {
        // The name is Table's ToString text, and a null Table throws here.
        get{ return Table.ToString(); }
    }
}

public class DataBase
{
    protected CKey key;

    public DataBase() { }

    public virtual CKey Key
    {
        get { return key; }
    }
}

#region key class
public class CKey
{
    public object[] keys;

    public CKey(params object[] obj)
    {
        keys = obj;
    }

    public override bool Equals(object obj)
    {
        // The cast throws for an argument that is not a CKey. Keys match only with equal length
        // and pairwise Equals in order, so (1, 2) differs from (2, 1).
        CKey o = (CKey)obj;
        if (o == null || o.keys.Length != keys.Length)
        {
            return false;
        }
        for (int i = 0; i < keys.Length; i++)
        {
            if(!keys[i].Equals(o.keys[i]))
            {
                return false; 
            }
        }

        return true;
    }

    public override int GetHashCode()
    {
        // Every key hashes to 1, so hashed collections put all keys in one bucket and rely on
        // Equals alone, which makes lookups linear.
        return 1;
    }
}

public class CKeyCompare : IEqualityComparer<CKey>
{
    public bool Equals(CKey x, CKey y)
    {
        // Two null keys are equal, and one null key with one non-null key is not.
        if (x == null || y == null)
        {
            return x == y;
        }
        if (x.keys.Length != y.keys.Length)
        {
            return false;
        }
        for (int i = 0; i < x.keys.Length; i++)
        {
            if (!x.keys[i].Equals(y.keys[i]))
            {
                return false;
            }
        }

        return true;
    }

    public int GetHashCode(CKey obj)
    {
        return 1;
    }
}
#endregion
