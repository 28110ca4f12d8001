/// <summary>
/// ===================================================
/// STORY PANEL 에서 사용하는 타입 정의 (StoryType / StoryState 와 같은 값)
/// ===================================================
/// </summary>
public enum STORY_TYPE
{
    EPISODE = 0,
    ORGAN,
}

public enum STORY_STATE
{
    LOCK = 0,
    OPEN,
}

public enum STORY_ARRAY_INDEX
{
    EPISODE_MIN_INDEX = 0,
}
