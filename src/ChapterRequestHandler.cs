/// <summary>
/// A callback type handed a JSONReaderWriter, which declares an event of it.
/// </summary>
public delegate void ChapterRequestHandler(JSONReaderWriter jInstance);
