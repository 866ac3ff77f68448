/*
 * Marker attribute with no members and no usage restrictions declared.
 */
using System;

public class TriggerZoneTagAttribute : Attribute
{
}
