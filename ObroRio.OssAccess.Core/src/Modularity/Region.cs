/*
 * Record naming a region; equality compares the Name string.
 */
namespace ObroRio.OssAccess.Core.Modularity;

public record Region(string Name);
