/*
 * Declares an empty serializable class.
 */
using System;

[Serializable]
public class HologramPreviewData
{
}
