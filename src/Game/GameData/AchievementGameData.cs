/*
 * An achievement data object that extends challenge data with an AchievementComponent carrying the
 * achievement API name. AssignComponentLinks finds that component after the base class links its
 * own components.
 */
namespace Game.GameData
{
  public class AchievementGameData : ChallengeGameData
  {
    private static AchievementGameData s_empty;
    public const string DataTypeID = "577d44df-190b-429f-a21d-d667f1e120a7";
    public const string BundleName = "gui";

    public AchievementGameData()
    {
    }

    public static AchievementGameData Empty
    {
      get
      {
        if (s_empty == null)
        {
          s_empty = new AchievementGameData();
          s_empty.InitEmptyGameDataObject();
        }
        return s_empty;
      }
    }

    public AchievementComponent AchievementComponent { get; private set; }

    /// <summary>
    /// Reads through the component, so it relies on AssignComponentLinks having run. After that,
    /// the component is either the found one or AchievementComponent.Empty.
    /// </summary>
    public string AchievementAPIName
    {
      get
      {
        return this.AchievementComponent.AchievementAPIName;
      }
    }

    public override void AssignComponentLinks()
    {
      base.AssignComponentLinks();
      this.AchievementComponent = this.GetComponent(typeof (AchievementComponent)) as AchievementComponent;
      if (this.AchievementComponent != null)
        return;
      this.AchievementComponent = AchievementComponent.Empty;
    }
  }
}
