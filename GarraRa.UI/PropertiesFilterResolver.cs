/*
 * A Json.NET contract resolver that makes serialization consider public and non-public, instance
 * and static members, then drops any property named "UseSystemColors" from each contract it
 * builds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Reflection;

namespace GarraRa.UI;

internal class PropertiesFilterResolver : DefaultContractResolver
{
    protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
    {
        DefaultMembersSearchFlags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static;

        IList<JsonProperty> props = base.CreateProperties(type, memberSerialization);
        return props.Where(p => p.PropertyName != "UseSystemColors").ToList();
    }
}
