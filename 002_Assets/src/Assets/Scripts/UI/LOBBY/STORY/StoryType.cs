// STORY_TYPE / STORY_STATE 와 같은 값
public enum StoryType
{
    EPISODE = 0,
    ORGAN,
}

public enum StoryState
{
    LOCK = 0,
}
