/*
 * Plain enumerations whose values are implicit integers counted from zero, so each type's first
 * member is its default; if fields of these types are serialized by Unity, they are stored as
 * those integers, and inserting or reordering members changes what saved data means.
 */
namespace Template.Helpers {

    public enum ControlType {
        generic,
        play,
        pause,
        stop,
        replay
    }

    public enum FocusType {
        none,
        focus,
        correct,
        wrong
    }

    /// <summary>
    /// Unlike FlowStep there is no none member, so an unassigned ExecuteOrder reads as construct.
    /// </summary>
    public enum ExecuteOrder {
        construct,
        initialization,
        awake,
        start,
        enable
    }

    /// <summary>
    /// None is 0, so an unset FlowStep reads as None rather than Construct.
    /// </summary>
    public enum FlowStep {
        None,
        Construct,
        Awake,
        Start,
        OnEnable,
        OnDisable,
        OnDestroy
    };

    public enum GameState {
        init,
        intro,
        menu,

        /// <summary>
        /// The blank line above does not break the numbering: inGame is 3, paused 4 and results 5.
        /// </summary>
        inGame,
        paused,
        results,
    }

    public enum ItemType {
        none,
        text,
        image,
        both
    }

    /// <summary>
    /// With no none member, an unassigned MenuPanelItemType is text.
    /// </summary>
    public enum MenuPanelItemType {
        text,
        image
    }

    public enum Orientation {
        none,
        horizontal,
        vertical,
        both
    }

    public enum PathFileType {
        none,
        locale,
        content,
        gameInfo,
        languages
    }

    public enum PathFolderType {
        none,
        texts,
        images,
        sounds,
        locale,
        content,
        speech
    }

    public enum SaveFileType {
        userList,
        userData,
        settings,
        activation
    }

    public enum UISelectorType {
        integer,
        integerMinMax,
        floatMinMax
    }

    public enum UpdateMethod {
        update,
        fixedUpdate
    }


    /// <summary>
    /// Out is 0 and In is 1, so a default Fade is Out.
    /// </summary>
    public enum Fade {
        Out,
        In
    }

    /// <summary>
    /// Play is 0, so a default AudioControl is Play.
    /// </summary>
    public enum AudioControl {
        Play,
        Stop,
        Pause,
        Unpause
    }

    /// <summary>
    /// The lose-life reasons come after wrong, numbered from 3 for loselifeTimeOut to 6 for
    /// loselifeHitByEnemy.
    /// </summary>
    public enum AttemptStatus {
        none,
        correct,
        wrong,
        loselifeTimeOut,
        loselifeHitBorder,
        loselifeFallOnWater,
        loselifeHitByEnemy
    }

    public enum CollectibleType {
        none,
        Coin,
        Gem,
        Time,
        Answer
    } 

    public enum RewardType {
        none,
        score,
        coins,
        gems,
        life,
        misc,
        time,
        tickets
    }

    public enum ItemState {
        available,
        locked,
        comingSoon,
        complete
    }

    public enum CompleteCondition {
        incomplete,
        completed,
        completedPerfect
    }

    public enum ZoneType {
        None,
        Source,
        Target
    }

    public enum Direction {

        none,

        up,
        down,
        left,
        right
    }
}
