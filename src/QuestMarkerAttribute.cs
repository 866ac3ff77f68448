/*
 * Attribute type with no members or constructor arguments.
 */
using System;

public class QuestMarkerAttribute : Attribute
{
}
