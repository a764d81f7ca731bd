using UnityEngine;

// Types that the game only names. Their screens are not part of this program.
public class MenuUpgrade : MonoBehaviour { }
public class MenuCustom : MonoBehaviour { }
public class MenuCategory : MonoBehaviour { }
public class MenuGoals : MonoBehaviour { }
public class MenuOptions : MonoBehaviour { }
public class MenuCredits : MonoBehaviour { }
public class MenuHardCategory : MonoBehaviour { }
public class CategoryItemBehavior : MonoBehaviour { }
public class LanguageManager : MonoBehaviour { }
public class DailyManager : MonoBehaviour { }
