using UnityEngine;
using FenveFen;
using DG.Tweening;

/// <summary>
/// Данные всей игры
/// </summary>
public class DataScript : MonoBehaviour
{
    public static DataScript Instance;

    public const float MOVESPEED_FATHER_WALK = 4f;
    public const float MOVESPEED_FATHER_RUN = 5f;
    public const float MOVESPEED_HIPPO_WALK = 4f;
    public const float MOVESPEED_HIPPO_RUN = 5f;
    public const float MOVESPEED_GEORG_WALK = 3f;
    public const float MOVESPEED_GEORG_RUN = 5f;
    public const float MOVESPEED_MOTHER_WALK = 4f;
    public const float MOVESPEED_MOTHER_RUN = 5f;

    /// <summary>
    /// Тип продукта
    /// </summary>
    public enum Product { Table, Dish, Kimono }

    public enum Resolutions { _4x3, _16x9, _16x10 }
    

    /// <summary>
    /// стоимость покупок
    /// </summary>
    public static int[] m_Price = new int[]
    {
        /*    
        0 - плащ деда 30 монет
        1 - плащ Юры 15 монет
        2 - плащ матери 19 монет
        3 - плащ георга 10 монет

        4- кимоно деда 18 монет
        5- кимоно Юры 12 монет
        6- кимоно матери 11 монет
        7- кимоно Георга 15 монет

        8- ваза деда 17 монет
        9- ваза юры 18 монет
        10- ваза матери 20 монет
        11- ваза георга 20 монет

        12- чаша деда 8 монет
        13- чаша юры 7 монет
        14- чаша матери 6 монет
        15- чаша георга 9 монет

        16- доска деда 7 монет
        17- доска юры 5 монет
        18- доска матери 5 монет
        19- доска георга 5 монет
        */

        #region Цены
        /***** Плащи*****/
        //плащ деда
        30,
        //плащ Юры
        15,
        //плащ матери
        19,
        //плащ георга
        10,

        /*****Кимоно*****/
        //кимоно деда
        18,
        //кимоно Юры
        12,
        //кимоно матери
        11,
        //кимоно Георга
        15,

        /*****Икебана*****/
        //ваза деда
        17,
        //ваза юры
        18,
        //ваза матери
        20,
        //ваза георга
        20,

        /*****Чаша*****/
        //чаша деда
        8,
        //чаша юры
        7,
        //чаша матери
        6,
        //чаша георга
        9,

        /*****Доски******/
        //доска деда
        7,
        //доска юры
        5,
        //доска матери
        5,
        //доска георга
        5,
        #endregion
    };

    [SerializeField]
    private Material m_Splatter;
    [SerializeField]
    private Material m_Surface;
    private float timerForChangeMusic = 30f;
    private float timeLastChangeBackgroundMusic;
    /// <summary>
    /// Различные маски, которые можно купить
    /// </summary>
    [SerializeField]
    private Sprite[]                        m_ListOfMask;
    /// <summary>
    /// Все икебаны, которые можно купить
    /// </summary>
    [SerializeField]
    private Sprite[]                        m_ListOfIkebana;
    /// <summary>
    /// Все виды чаш для хурмы
    /// </summary>
    [SerializeField]
    private Sprite[]                        m_ListOfCups;
    /// <summary>
    /// Тарелки
    /// </summary>
    [SerializeField]
    private Sprite[]                        m_ListOfDishes;
    /// <summary>
    /// Всякие кимоно
    /// </summary>
    [SerializeField]
    private Sprite[]                        m_ListOfKimonos;

    private bool                            m_GameMode;

    /// <value>
    /// Если игра идет в 3д то вермя равно 0, если в 2д то 1
    /// </value>
    public bool GameMode
    {
        get { return m_GameMode; }
        set { m_GameMode = value; }
    }

    public Material GetSplatter()
    {
        return m_Splatter;
    }

    public Material GetSurface()
    {
        return m_Surface;
    }

    private Product m_TypeProduct;

    /// <value>
    /// Тип продукта
    /// </value>
    public Product TypeProduct
    {
        get { return m_TypeProduct; }
        set { m_TypeProduct = value; }
    }

    private int m_IkebanaID;

    /// <value>
    /// Выбранная ткань для дома
    /// </value>
    public int IkebanaID
    {
        get { return m_IkebanaID; }
        set
        {
            // Values of 4 and above wrap to 0, so 4 stores 0. Negative values are stored
            // unchanged.
            if (value >= 4)
                value = 0;

            m_IkebanaID = value;
            PlayerPrefs.SetInt("IkebanaID", m_IkebanaID);
            PlayerPrefs.Save();
        }
    }

    private int currentStage = 0;

    /// <value>
    /// Нынешний уровень, если -1, то конец
    /// </value>
    public int CurrentStage
    {
        get { return currentStage; }
        set
        {
            // Writes are accepted only while the stored stage is above 0. Once the stage is 0 or
            // -1, every assignment is ignored until Init reloads it from PlayerPrefs.
            if (currentStage > 0)
            {
                // Any stage past the last one (15) becomes -1, which marks the end of the game,
                // and that -1 is saved.
                if (value > 15)
                    currentStage = -1;
                else
                    currentStage = value;
                PlayerPrefs.SetInt("CurrentLevel", currentStage);
                PlayerPrefs.Save();
            }
        }
    }

    private int m_KimonoId;

    /// <value>
    /// Выбранная ткань для кимоно
    /// </value>
    public int KimonoId
    {
        get { return m_KimonoId; }
        set
        {
            m_KimonoId = value;
            PlayerPrefs.SetInt("KimonoID", m_KimonoId);
            PlayerPrefs.Save();
        }
    }

    private int[]   m_MaskId = new int[6];
    
    public int GetMask (int index)
    {
        return m_MaskId[index];
    }
    public void SetMask (int index, int value)
    {
        m_MaskId[index] = value;
        // Each of the six slots (index 0–5) is saved under its own key, e.g. "MaskID3".
        PlayerPrefs.SetInt("MaskID"+index.ToString(), value);
        PlayerPrefs.Save();
    }

    private int m_DishId;

    public int DishId
    {
        get { return m_DishId; }
        set
        {
            m_DishId = value;
            PlayerPrefs.SetInt("DishID", m_DishId);
            PlayerPrefs.Save();
        }
    }

    public int GetMapLevelIndex()
    {
        // Stages 0–2 give map area 0, 3–5 give 1, 6–7 give 2, 8–10 give 3, and 11–15 go back to 0.
        // The end value -1 gives -1.
        switch (CurrentStage)
        {
            case 0:
                return 0;

            case 1:
                return 0;
            case 2:
                return 0;

            case 3:
                return 1;
            case 4:
                return 1;
            case 5:
                return 1;

            case 6:
                return 2;
            case 7:
                return 2;

            case 8:
                return 3;
            case 9:
                return 3;
            case 10:
                return 3;

            case 11:
                return 0;
            case 12:
                return 0;
            case 13:
                return 0;
            case 14:
                return 0;
            case 15:
                return 0;

            default:
                return -1;
        }
    }

    public Scenes GetScene( int index = -1)
    {
        // Any negative argument means the current stage. The finished stage -1 therefore falls
        // through to the default Map scene.
        if (index < 0)
            index = CurrentStage;

        switch (index)
        {
            //Карта
            case 0:
                return Scenes.Map;

            //Неразбериха с бумагой
            case 1:
                return Scenes.House;

            case 2:
                return Scenes.MakeFan;

            case 3:
                return Scenes.RoadToShopping;

            //Новый год
            case 4:
                return Scenes.JapaneseTable;
            case 5:
                return Scenes.Dishes;

            case 6:
                return Scenes.RoadToShopping;

            //Кимоно
            case 7:
                return Scenes.Wardrobe;

            case 8:
                return Scenes.RoadToShopping;

            //Икебана
            case 9:
                return Scenes.BuyingFlowers;
            case 10:
                return Scenes.MakeIkebana;

            case 11:
                return Scenes.UnloadingCar;


            //Маскарад
            //Выбор роли для праздника и покупка обуви для мальчика и короки для Го
            case 12:
                return Scenes.Roles;

            case 13:
                return Scenes.Dragon;
            case 14:
                return Scenes.Masks;

            //Фестиваль с туалетом)
            case 15:
                return Scenes.Feast;

            default:
                return Scenes.Map;
        }
    }

    int indexLastBackgroundMusic = -1;
    string[] backroundMusicList = { "Loop 27 song", "Loop 101 song", "Loop 102 song"};
    public void ChangeBackgroundMusic()
    {
        if (indexLastBackgroundMusic < 0)
        {
            // The upper bound of the int Random.Range is exclusive, so this gives 0 to Length-1.
            indexLastBackgroundMusic = UnityEngine.Random.Range(0, backroundMusicList.Length);
            AudioController.PlayMusic(backroundMusicList[indexLastBackgroundMusic], 0.3f);
            timeLastChangeBackgroundMusic = Time.time;
        }
        else
        {
            // After the first track, a switch happens only when the call comes more than
            // timerForChangeMusic seconds after the last change. This method has to be called
            // repeatedly for the music to rotate.
            if (Time.time - timeLastChangeBackgroundMusic > timerForChangeMusic)
            {
                var previousIndex = indexLastBackgroundMusic;
                // Redraws until the index differs from the previous track, so the same song never
                // plays twice in a row. The list needs at least two entries for this loop to end.
                while (previousIndex == indexLastBackgroundMusic)
                {
                    indexLastBackgroundMusic = UnityEngine.Random.Range(0, backroundMusicList.Length);
                }
                AudioController.PlayMusic(backroundMusicList[indexLastBackgroundMusic], 0.3f);
                timeLastChangeBackgroundMusic = Time.time;
            }
        }
    }

    public Sprite GetMaskSprite ( int index = -1 )
    {
        // A negative index returns the first mask, not a saved selection.
        if (index < 0 )
            return m_ListOfMask[0];
        return m_ListOfMask[index];
    }

    /// <value>
    /// Берет икебану по индексу или нынешнюю
    /// </value>
    public Sprite GetIkebana( int index = -1 )
    {
        if (index < 0)
            return m_ListOfIkebana[m_IkebanaID];
        return m_ListOfIkebana[index];
    }

    public Sprite GetCup( int index = -1 )
    {
        // Cups and dishes share m_DishId as their current selection.
        if (index < 0)
            return m_ListOfCups[m_DishId];
        return m_ListOfCups[index];
    }

    public Sprite GetDish(int index = -1)
    {
        if (index < 0)
            return m_ListOfDishes[m_DishId];
        return m_ListOfDishes[index];
    }
    /// <value>
    /// Возвращает ткань кимоно по индексу или нынешнюю
    /// </value>
    public Sprite GetKimono( int index = -1 )
    {
        // The saved kimono id is one-based when it picks the current sprite: KimonoId 1 gives
        // m_ListOfKimonos[0], as does a fresh game's 0. An explicit index is used as is.
        if (index < 0)
            return m_ListOfKimonos[m_KimonoId > 0 ? m_KimonoId - 1 : 0];
        return m_ListOfKimonos[index];
    }

    void Awake()
    {
        // The last DataScript to wake becomes Instance. Init runs here so the saved values are
        // loaded before other objects' Start.
        Instance = this;
        Init();
    }

    void ClearSave()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }

    private void Init()
    {
        // A missing save starts at stage 1, not 0, so the CurrentStage setter accepts writes on a
        // fresh game.
        currentStage = PlayerPrefs.GetInt("CurrentLevel", 1);
        m_IkebanaID = PlayerPrefs.GetInt("IkebanaID", 0);
        m_KimonoId = PlayerPrefs.GetInt("KimonoID", 0);
        m_DishId = PlayerPrefs.GetInt("DishID", 0);

        for (int i = 0; i < 6; i++)
        {
            m_MaskId[i] = PlayerPrefs.GetInt("MaskID"+i.ToString(), 0);
        }
    }

    void Update()
    {
        // Number keys 1–3 set the product type before opening the cash register, and key 4 opens
        // the road to shopping.
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            TypeProduct = Product.Table;
            SceneLoader.Instance.SwitchToScene(Scenes.CashRegister);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            TypeProduct = Product.Dish;
            SceneLoader.Instance.SwitchToScene(Scenes.CashRegister);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            TypeProduct = Product.Kimono;
            SceneLoader.Instance.SwitchToScene(Scenes.CashRegister);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            SceneLoader.Instance.SwitchToScene(Scenes.RoadToShopping);
        }
    }

    public Resolutions GetResolution()
    {
        // Matching uses a 0.01 tolerance on width/height. 1920x1080 gives 1.778 and matches 16:9,
        // and 1280x800 gives 1.6 and matches 16:10.
        if (Mathf.Abs(1f* Screen.width / Screen.height - (4f / 3)) < 0.01f)
            return Resolutions._4x3;
        else if (Mathf.Abs(1f * Screen.width / Screen.height - (16f / 9)) < 0.01f)
            return Resolutions._16x9;
        else if (Mathf.Abs(1f * Screen.width / Screen.height - (16f / 10)) < 0.01f)
            return Resolutions._16x10;
        // Any ratio that matches none of the three is treated as 16:9.
        return Resolutions._16x9;
    }

    private bool isActiveContur;

    /// <summary>
    /// Анимация для предметов, что обсчитываются по контуру)
    /// </summary>
    /// <param name="fadeOut"> False is increase. True is decreace </param>
    private void ConturAnimation(SpriteRenderer contur, float time, bool fadeOut)
    {
        // Each tween re-calls this method with the flag flipped from OnComplete, so the outline
        // alternates between clear and white. The "fadeOut" flag picks the direction: true fades
        // to clear.
        if (isActiveContur)
        {
            if (fadeOut)
            {
                contur.DOColor(Color.clear, time).OnComplete(() => { ConturAnimation(contur, time, !fadeOut); });
            }
            else
            {
                contur.DOColor(Color.white, time).OnComplete(() => { ConturAnimation(contur, time, !fadeOut); });
            }
        }
    }

    public void StartAnimation( SpriteRenderer contur, float time, bool fadeOut)
    {
        isActiveContur = true;
        ConturAnimation(contur, time, fadeOut);
    }

    public void StopAnimation()
    {
        // Only blocks the next step, so the running tween still finishes. The flag is shared, so
        // this stops every outline started with StartAnimation.
        isActiveContur = false;
    }
}
