/*
 * Keeps the catalogue of collectible prizes, six sections of sixteen slots each, and stores each
 * prize's owned count in ObscuredPrefs. A prize ID is section * 16 + index; the converters and
 * PrizeID map between the two forms, and that ID indexes the prefab, name and description arrays.
 * Awake sets the singleton, Start loads the text rows and counts the filled prefab slots per
 * section, and every later query, draw and reset relies on those counts. GetRandomPrize draws a
 * prize, giving the first two sections double weight, and stores the raised count.
 */
using UnityEngine;

/// <summary>
/// アイテムを管理するクラス
/// </summary>
public class PrizeManager : MonoBehaviour
{
	// カテゴリーの数
	public const int	NUM_OF_SECTION			= 6;
	// カテゴリーに含まれるアイテムの総数
	public const int	NUM_OF_PRIZE_IN_SECTION	= 16;

	// アイテムのPrefabが入った配列
	public GameObject[]	_figurePrefabs;
	public int			_targetPrizeID;

	// アイテムデータの保存用Key
	string[]	_keys = {"A", "B", "C", "D", "E", "F"};

	// カテゴリー内に実装されているアイテムの数
	// 規定の数に満たないカテゴリーに対応するため、配列に格納
	int[]	KIND_OF_FIGURE_IN_SECTION = new int[NUM_OF_SECTION];

	// 文字列データの配列
	string[]	_nameStrings			= new string[NUM_OF_SECTION * NUM_OF_PRIZE_IN_SECTION];
	string[]	_descriptionStrings		= new string[NUM_OF_SECTION * NUM_OF_PRIZE_IN_SECTION];

	// シングルトン
	private static PrizeManager instance = null;
	public static PrizeManager Instance { get { return instance; } }

	//----------------------------------------
	// Callback from Unity
	//----------------------------------------

	void Awake()
	{
		// A second instance removes its own component, leaving the first one as Instance.
		if (instance == null)
		{
			instance = this;
		} else
		{
			Destroy(this);
		}
	}

	void Start()
	{
		// シーンの遷移で破棄されないように
		DontDestroyOnLoad(this);
		SetupStrings();

		// _figurePrefabs needs at least 96 entries, since every slot up to 5 * 16 + 15 is read.
		for (int i = 0; i < NUM_OF_SECTION; ++i)
		{
			int num = 0;

			for (int j = 0; j < NUM_OF_PRIZE_IN_SECTION; ++j)
			{
				int prizeID = i * NUM_OF_PRIZE_IN_SECTION + j;

				if (_figurePrefabs[prizeID] != null)
				{
					num += 1;
				}
			}

			KIND_OF_FIGURE_IN_SECTION[i] = num;
		}
	}

	//
	// テキストファイルの読み込み用関数
	//
	string[] ReadTextFile(string fileName)
	{
		TextAsset textAsset = Resources.Load(fileName, typeof(TextAsset)) as TextAsset;

		var text = textAsset.text;
		// Row n of the file becomes the text for prize ID n.
		string[] result = text.Split('\n');

		return result;

		// result.Lengthで要素数を取れる
		// 読み込んだデータにアクセスするときは
		// result[1]などでアクセスできる
		// それを文字列(string型)に入れる場合は
		// string data = result[0];
	}

	//
	// nameString等の初期化処理
	//
	void SetupStrings()
	{
		if (Application.systemLanguage == SystemLanguage.Japanese)
		{
			string[] nameRows = ReadTextFile("nameStrings_ja");
			string[] descriptionRows = ReadTextFile("descriptionStrings");

			for (int i = 0; i < NUM_OF_SECTION * NUM_OF_PRIZE_IN_SECTION; ++i)
			{
				// A file with fewer than 96 rows leaves the remaining entries null.
				if (i < nameRows.Length)
				{
					_nameStrings[ i ] = nameRows[ i ];
				}
				if (i < descriptionRows.Length)
				{
					_descriptionStrings[ i ] = descriptionRows[ i ];
				}
			}
		}
		else
		{
			// Outside Japanese, descriptions are not loaded, so DescriptionOfPrize returns null.
			string[] nameRows = ReadTextFile("nameStrings");

			for (int i = 0; i < NUM_OF_SECTION * NUM_OF_PRIZE_IN_SECTION; ++i)
			{
				if (i < nameRows.Length)
				{
					_nameStrings[ i ] = nameRows[ i ];
				}
			}
		}
	}


	//----------------------------------------
	// Private
	//----------------------------------------

	//
	// カテゴリーから、保存用Keyの取得
	//
	string	KeyForSection(PrizeSection section)
	{
		return _keys[ (int)section ];
	}


	//
	// カテゴリーから、保存用Keyの取得
	//
	string	KeyForPrize(PrizeSection section, int index)
	{
		// For example, Robo with index 12 gives the key "D12".
		return	KeyForSection(section) + index.ToString();
	}


	//
	// 特定のカテゴリーがもつアイテム総数の取得
	//
	public int	KindOfPrizeAtSection(PrizeSection section)
	{
		return KIND_OF_FIGURE_IN_SECTION[(int)section];
	}

	//
	// 名前データの取得
	//
	public string	NameOfPrize(PrizeSection section, int index)
	{
		return	_nameStrings[PrizeID(section, index)];
	}

	//
	// 説明データの取得
	//
	public string	DescriptionOfPrize(PrizeSection section, int index)
	{
		return	_descriptionStrings[PrizeID(section, index)];
	}

	//
	// 特定のアイテムのデータを取得する
	//
	public int	NumberOfPrize(PrizeSection section, int index)
	{
		string key = KeyForPrize(section, index);

		int result = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(key);

		return	result;
	}

	//
	// 特定のアイテムのデータを取得する
	//
	public int	NumberOfPrizeWithID(int prizeID)
	{
		PrizeSection	section	= ConvertPrizeIDtoSection(prizeID);
		int				index	= ConvertPrizeIDtoIndex(prizeID);

		return	NumberOfPrize(section, index);
	}

	//
	// 特定のアイテムのデータを上書きする
	//
	public void	SetNumberOfPrize(int num, PrizeSection section, int index)
	{
		string key = KeyForPrize(section, index);
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt(key, num);
	}

	//
	// アイテムのPrefabを生成する
	//
	public GameObject	PrefabWithFigureID(int figureID)
	{
		GameObject prefab = _figurePrefabs[figureID];

		return	GameObject.Instantiate(prefab);
	}

	//
	// アイテムのPrefabを生成する
	//
	public GameObject	FigurePrefab(PrizeSection section, int index)
	{
		return	PrefabWithFigureID(PrizeID(section, index));
	}


	//
	// ランダムに抽選されたアイテムを返す
	//
	public int GetRandomPrize() {
		int totalNum = 0;

		// The first two sections count twice. With per-section counts 4, 4, 3, 3, 3, 3 the total
		// is 8 + 8 + 12 = 28.
		for (int i = 0; i < NUM_OF_SECTION; ++i)
		{
			totalNum += KIND_OF_FIGURE_IN_SECTION[i];

			if (i < 2)
			{
				totalNum += KIND_OF_FIGURE_IN_SECTION[i];
			}
		}

		int[] IDs = new int[totalNum];
		int index = 0;

		// アイテムの抽選確率が0じゃないものを検索する
		for (int section = 0; section < NUM_OF_SECTION; ++section)
		{
			for (int j = 0; j < KIND_OF_FIGURE_IN_SECTION[section]; ++j)
			{
				IDs[index] = NUM_OF_PRIZE_IN_SECTION * section + j;
				index += 1;

				// Each item of the first two sections fills two slots, so with the counts above
				// such an item is drawn with chance 2/28 and any other item with 1/28.
				if (section < 2)
				{
					IDs[index] = NUM_OF_PRIZE_IN_SECTION * section + j;
					index += 1;
				}
			}
		}

		// 抽選対象のアイテムの中からインデックスを走査
		int targetPrizeID = IDs[Random.Range(0, totalNum)];
		PrizeSection section1 = ConvertPrizeIDtoSection(targetPrizeID);
		int index1 = ConvertPrizeIDtoIndex(targetPrizeID);

		// アイテムの所持数をインクリメントする
		int	num = NumberOfPrize(section1, index1)  + 1;
		SetNumberOfPrize(num, section1, index1);

		return targetPrizeID;
	}

	public PrizeSection ConvertPrizeIDtoSection(int prizeID) {

		int prizeIndex = ConvertPrizeIDtoIndex(prizeID);

		// Example: prize ID 37 gives index 5, and (37 - 5) / 16 = 2, which is SoundFigure;
		// PrizeID(SoundFigure, 5) maps back to 37.
		int calculateNumberForSection = (prizeID - prizeIndex) / NUM_OF_PRIZE_IN_SECTION;

		return (PrizeSection)calculateNumberForSection;
	}

	public int ConvertPrizeIDtoIndex(int prizeID) {
		return prizeID % NUM_OF_PRIZE_IN_SECTION;
	}

	public int PrizeID(PrizeSection section, int index) {
		return (int)(section) * NUM_OF_PRIZE_IN_SECTION + index;

	}

	//
	// PrizeSectionごとの直訳ラベルを返す
	//
	public string	LabelOfSection(PrizeSection section)
	{
		if (Application.systemLanguage != SystemLanguage.Japanese)
		{
			// Labels are indexed by the PrizeSection value, so their order must match the enum.
			string[] labels = { "Figure", "Figure", "BeatFigure", "ButuTank", "T-Rex", "Toy", };
			return	labels[ (int)section ];
		}
		else
		{
			string[] labels = { "フィギュア", "フィギュア", "音ボックル", "仏タンク", "恐竜の骨", "おもちゃ", };
			return	labels[ (int)section ];
		}
	}

	//
	// アイテムをリセットする
	//
	public void	ResetAll()
	{
		// Only slots 0 to count-1 of each section are written; other stored keys are left as they
		// are.
		for (int i = 0; i < NUM_OF_SECTION; ++i)
		{
			for (int j = 0; j < KIND_OF_FIGURE_IN_SECTION[i]; ++j)
			{
				SetNumberOfPrize(0, (PrizeSection)i, j);
			}
		}
	}

	//
	// 全てを集めた状態にする
	//
	public void Debug_CompleteAll()
	{
		for (int i = 0; i < NUM_OF_SECTION; ++i)
		{
			for (int j = 0; j < KIND_OF_FIGURE_IN_SECTION[i]; ++j)
			{
				SetNumberOfPrize(1, (PrizeSection)i, j);
			}
		}
	}

	//
	// デバッグ用
	// ランダムにアイテムを集めた状態にする
	//
	public void Debug_RandomAll()
	{
		for (int i = 0; i < NUM_OF_SECTION; ++i)
		{
			for (int j = 0; j < KIND_OF_FIGURE_IN_SECTION[i]; ++j)
			{
				// Each implemented item gets a count of 0 or 1, since the integer Random.Range
				// excludes 2.
				SetNumberOfPrize(Random.Range(0, 2), (PrizeSection)i, j);
			}
		}
	}

	//
	// すべてのカテゴリーをまとめた配列を返す
	//
	public PrizeSection[]	AllPrizeSections()
	{
		// The order follows the enum values, so sections[i] equals (PrizeSection)i.
		PrizeSection[] sections =
			{
				PrizeSection.Figure1,
				PrizeSection.Figure2,
				PrizeSection.SoundFigure,
				PrizeSection.Robo,
				PrizeSection.TRex,
				PrizeSection.Toy,
			};

		return	sections;
	}

	//
	// 全てのアイテム数を取得する
	//
	public int	NumOfTotalPrize()
	{
		PrizeSection[] sections = AllPrizeSections();

		int	result = 0;

		for (int i = 0; i < sections.Length; ++i)
		{
			result += KindOfPrizeAtSection(sections[i]);
		}

		return	result;
	}

	//
	// 集めたアイテム数を取得する
	//
	public int	NumOfCollectedPrize()
	{
		PrizeSection[] sections = AllPrizeSections();

		int	result = 0;

		for (int i = 0; i < sections.Length; ++i)
		{
			int total = KindOfPrizeAtSection(sections[i]);

			for (int id = 0; id < total; ++id)
			{
				// A prize counts as collected once its stored count is above zero, however many
				// copies were drawn.
				if (0 < NumberOfPrize(sections[i], id))
				{
					result += 1;
				}
			}
		}

		return	result;
	}

}

public enum PrizeSection { Figure1, Figure2, SoundFigure, Robo, TRex, Toy }
