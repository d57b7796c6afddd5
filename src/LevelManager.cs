/*
 * Builds a hidden checkerboard of cells under ParentB when the object wakes, and fills GridB with
 * enemy units read from text entries for the current level. The first instance becomes the
 * singleton. OnEnable resets GameManager's Index list, and InstantiateLevel then appends the
 * character ID of each unit it spawns. CurrentLevel is read as a 1-based position in Levels, so
 * level 1 uses Levels[0].
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelManager : MonoBehaviour
{
    #region Singleton Region
    public static LevelManager Instance { get; private set; }
    #endregion

    /// <summary>
    /// Separators passed to string.Split when each unit entry is parsed. Any one of the listed
    /// characters splits the entry.
    /// </summary>
    public char[] DelimiterChars;
    public Transform GridB;
    public Transform ParentTeamB;
    public TotalLevels[] Levels;

    /// <summary>
    /// Layout of one level. Each string in Levels describes one unit. LookAt, when it is set, is
    /// the point every spawned unit turns toward.
    /// </summary>
    [System.Serializable]
    public struct TotalLevels
    {
        public string LevelNo;
        [Tooltip("Name like PlacingIndex->delimiterChar->CharacterId->delimiterChar->UpgradeID")]
        public string[] Levels;
        public Transform LookAt;
    }

    [Space(5)]
    [Header("Grid Cell Info")]
    public float Rows;
    public float Columns;
    public float CellOffset;
    public float CellOffsetZ;

    public GameObject Cell;
    public Material TeamAM1;
    public Material TeamAM2;
    public GameObject ParentA;
    public GameObject ParentB;
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        this.GenerateGrid(ParentB.transform, true, TeamAM1, TeamAM2);
    }
    private void OnEnable()
    {
        GameManager.Instance.Index = new List<int>();
    }
    public void InstantiateLevel()
    {
        // Each entry splits into cell index, character ID and upgrade ID, in that order. With ','
        // as the delimiter, "4,2,1" spawns character 2 at upgrade 1, two units above child 4 of
        // GridB. A non-numeric part makes int.Parse throw, and fewer than three parts throws on
        // indexing; either way the remaining entries are not spawned.
        for(int i =0;i< Levels[GameManager.Instance.CurrentLevel-1].Levels.Length;i++)
        {
            string[] Splitted = Levels[GameManager.Instance.CurrentLevel - 1].Levels[i].Split(DelimiterChars);
            int CharacterID =int.Parse(Splitted[1]);
            int UpgradeID = int.Parse(Splitted[2]);
            int Index = int.Parse(Splitted[0]);
            GameObject t = Instantiate(GameMeta.Instance.MetaData[CharacterID].Prefab, GridB.GetChild(Index).position + Vector3.up * 2, Quaternion.identity, ParentTeamB);
            if (Levels[GameManager.Instance.CurrentLevel - 1].LookAt!=null)
            {
                // This runs once, at spawn, with speed 100. Mathf.Lerp clamps its factor to 1, so
                // at any frame time of 0.01 s or more the unit snaps straight to the target yaw.
                LookAtCustom(100,Levels[GameManager.Instance.CurrentLevel - 1].LookAt, t.transform);
                t.GetComponent<AttributesSetter>().ChangeRotation = true;
            }
            GameManager.Instance.Index.Add(CharacterID);
            t.GetComponent<AttributesSetter>().AlreadyPlaced = true;
            t.GetComponent<AttributesSetter>().Team = NPCTeams.TeamB;
            t.GetComponent<AttributesSetter>().characterID = CharacterID;
            t.GetComponent<AttributesSetter>().upgradeID = UpgradeID;
            t.GetComponent<AttributesSetter>().color = WritingScriptableObject.Instance.TeamB;
        }   
    }

    /// <summary>
    /// Turns Self about the vertical axis only, keeping its current x and z Euler angles.
    /// </summary>
    public void LookAtCustom(float LookSpeed,Transform target,Transform Self)
    {
        var OriginalRotation = Quaternion.LookRotation(target.position - Self.position);
        float yAngle = Mathf.Lerp(Self.rotation.eulerAngles.y, OriginalRotation.eulerAngles.y, Time.deltaTime * LookSpeed);
        Self.rotation = Quaternion.Euler(new Vector3(Self.rotation.eulerAngles.x, yAngle, Self.rotation.eulerAngles.z));
    }

    /// <summary>
    /// Places rows along local x, stepping by CellOffset, until Rows times CellOffset is reached;
    /// Rows 3 with offset 2 gives rows at 0, 2 and 4. Columns run along local z the same way. A
    /// cell whose row index plus column index is odd gets M1, otherwise M2, which gives a
    /// checkerboard. Every cell takes the parent's layer and tag and is left inactive.
    /// </summary>
    void GenerateGrid(Transform ParentObj, bool isPlayer, Material M1, Material M2)
    {
        float PosX = 0;
        float PosY = 0;
        while (PosX < (Rows * CellOffset))
        {
            float PosZ = 0;
            float OffY = 0;


            while (PosZ < (Columns * CellOffsetZ))
            {
                GameObject ToCreateCell = Instantiate(Cell, Vector3.zero, ParentObj.transform.rotation);
                ToCreateCell.tag = ParentObj.tag;
               
                if (((int)PosY  + (int)OffY) % 2 == 1)
                    ToCreateCell.GetComponent<MeshRenderer>().material = M1;
                else
                    ToCreateCell.GetComponent<MeshRenderer>().material = M2;
                ToCreateCell.transform.SetParent(ParentObj);
                ToCreateCell.transform.localPosition = new Vector3(PosX, 0, PosZ);
                ToCreateCell.layer = ParentObj.gameObject.layer;
                ToCreateCell.tag = ParentObj.gameObject.tag;

              
                ToCreateCell.SetActive(false);
                
                
                PosZ += CellOffsetZ;
                OffY++;
            }
            PosX += CellOffset;
            PosY++;
        }

    }
}
