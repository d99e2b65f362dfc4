    /*
     * Runs one puzzle level at a time inside the game scene and moves play through the level
     * sequence. LoadLevel clears the per-level registries, loads a LevelScriptObject from
     * Resources and has ObjectBase.CreateObjectBase build each map cell, while AddObject sorts
     * registered objects into typed lists that gameplay callbacks such as GetTarget, TriggerOn,
     * Trans, Die and Success read and change. Progress lives in PlayerPrefs: the campaign level, a
     * separate shown level, the endless level and the endless scores, where a campaign level above
     * maxLevelCount means endless mode. Skip and LevelRestart reload the scene, while a win
     * animates the old objects out and LoadLevel builds and animates the next level in.
     * mLevelState and m_isRestart must be set before LoadLevel runs, because they choose the entry
     * transition and whether timers and counters survive.
     */
    using System;
    using System.Collections.Generic;
    using Cinemachine;
    using DG.Tweening;
    using UnityEngine;
    using UnityEngine.SceneManagement;

    /// <summary>
    /// The per-level lists below hold only the current level's objects, and Reset empties them at
    /// the start of each LoadLevel.
    /// </summary>
    public class LevelManager : Singleton<LevelManager>
    {

        /// <summary>
        /// Highest campaign level number. It is also the size of the endless pool built by
        /// ReCreateEndlessLevelList and the threshold used by IsEndlessMode. As a public Unity
        /// field, a value saved in the scene or prefab replaces this initializer.
        /// </summary>
        public int maxLevelCount = 90;

        /// <summary>
        /// 当前等级信息脚本
        /// </summary>
        private Exit exit;

        /// <summary>
        /// Set by AddObject from the Player-typed object and cleared by Reset. AniLevelOut,
        /// AniLevelIn, GetTarget, Trans and Success dereference it, so they expect a player to be
        /// registered.
        /// </summary>
        [HideInInspector] public Player player;

        /// <summary>
        /// 所有的 Transform
        ///
        /// 用于处理过关效果的
        /// </summary>
        [HideInInspector] public List<Transform> allTransList = new List<Transform>();

        /// <summary>
        /// 所有的 ObjectBase 对象
        /// </summary>
        private List<ObjectBase> allObject = new List<ObjectBase>();

        /// <summary>
        /// 记录背包内物品列表
        /// </summary>
        [HideInInspector] public List<Target> allTargetList = new List<Target>();

        /// <summary>
        /// 所有的警卫对象
        /// </summary>
        [HideInInspector] public List<Guard> allGuardList = new List<Guard>();

        /// <summary>
        ///  所有的星星
        /// </summary>
        private List<ItemTrigger> allTrigger = new List<ItemTrigger>();

        /// <summary>
        /// 墙
        /// </summary>
        private List<Wall> allWallList = new List<Wall>();

        /// <summary>
        /// 门
        /// </summary>
        private List<ItemTriggerWall> allTriggerWall = new List<ItemTriggerWall>();

        /// <summary>
        /// 地洞
        /// </summary>
        private List<ItemTrans> allTrans = new List<ItemTrans>();

        /// <summary>
        /// 地刺
        /// </summary>
        private List<ItemSpike> allSpike = new List<ItemSpike>();

        /// <summary>
        /// 当前关卡是否暂停
        /// </summary>
        public bool isPause;

        /// <summary>
        /// 是否死亡
        /// </summary>
        public bool isDie;

        /// <summary>
        /// Stays -1 until the first LoadLevel stores the number it was given, which is the resolved
        /// asset number, not the saved campaign level.
        /// </summary>
        private int currentLevel = -1;

        /// <summary>
        /// False while targets remain in allTargetList. RefreshLevelStatus sets it once the last
        /// target is collected, and CheckFailType counts it as progress.
        /// </summary>
        public bool isShowExit;

        /// <summary>
        /// Set by Success, so that any later Die or Success call for this level does nothing.
        /// </summary>
        public bool isSuccess;

        /// <summary>
        /// Set when LevelFinishOut begins the move to the next level and cleared again by Reset.
        /// </summary>
        public bool isSuccessOut;

        /// <summary>
        /// True only while a Trans jump tween runs; the tween's completion clears it.
        /// </summary>
        public bool isTrans;
        /// <summary>
        /// Shuffled queue of real level numbers for endless play. GetNextLevel takes from its front
        /// and rebuilds it when it is empty. The queue lives only in memory, so a fresh instance
        /// starts empty and reshuffles.
        /// </summary>
        public List<int> mEndLessLevelList = new List<int>();

        /// <summary>
        /// Number of targets collected since the last Reset. Any value above zero sends a death to
        /// the Fail1 panel.
        /// </summary>
        public int getItemCount;

        /// <summary>
        /// Grows with map width: it stays 1 up to width 13 and adds 0.05 for each extra column, so
        /// width 17 gives 1.2.
        /// </summary>
        public float SpeedScale = 1f;

        /// <summary>
        /// True from LevelRestart until the next LevelFinish or Skip. While it is set, Reset keeps
        /// the total timers and the retry and reborn counts, and LoadLevel repaints the background
        /// without advancing the color cycle counter.
        /// </summary>
        private bool m_isRestart;

        /// <summary>
        /// Decides which entry transition LoadLevel plays. Startup and Restart use LevelInOnly, and
        /// Success plays the out-and-in animation. Normal and Reborn match no case, so LoadLevel
        /// neither animates nor calls LevelRealStart.
        /// </summary>
        public enum LevelState
        {
            Normal,
            Startup,
            Success,
            Reborn,
            Restart
        }

        /// <summary>
        /// Set to Startup by Awake, to Success after a win or skip, and to Restart after a retry.
        /// LoadLevel reads it but never changes it.
        /// </summary>
        [HideInInspector]
        public LevelState mLevelState = LevelState.Startup;

        /// <summary>
        /// Map size of the loaded level, copied in LoadLevel and passed to CameraFOV in
        /// LevelRealStart.
        /// </summary>
        [HideInInspector] public int width;

        [HideInInspector] public int height;

        #region --------------------  Level Time Data  --------------------

        /// <summary>
        /// Time of the first ShowNormalPanel in a run of attempts. A value of 0 means not yet
        /// recorded, and Reset zeroes it except on restart.
        /// </summary>
        private float totalStartTime;

        /// <summary>
        /// Start time of the current attempt, renewed by LevelRealStart and ShowNormalPanel.
        /// CheckFailType and CheckShowSkipByTime measure elapsed seconds from it.
        /// </summary>
        private float currentStartTime;

        /// <summary>
        /// Holds a realtimeSinceStartup stamp, set by Reset or ResetEndlessScore, until Success
        /// replaces it with the rounded seconds played for the levelfinish event.
        /// </summary>
        private float totalUseTime;

        /// <summary>
        /// Retries on the current level. It survives LevelRestart because Reset clears it only when
        /// m_isRestart is false.
        /// </summary>
        private float retryCount;

        /// <summary>
        /// Incremented by Reborn. CheckShowSkip and CheckShowSkipInLevel compare its sum with
        /// retryCount against 2 and 3.
        /// </summary>
        private float rebornCount;

        /// <summary>
        /// Alternates between a timestamp and a duration. LevelRestart turns it into rounded
        /// seconds for the endlessfinish event, then stores a fresh stamp.
        /// </summary>
        [HideInInspector]
        public float totalEndlessTime;

        #endregion

        /// <summary>
        /// Transition style shared by AniLevelOut and AniLevelIn, which handle 1 to 7. Awake and
        /// AniLevelIn pick a new one.
        /// </summary>
        private int currentAniNo = 1;

        /// <summary>
        /// 当前关卡颜色
        /// </summary>
        public int currentColorIndex = 1;

        /// <summary>
        /// Counts loads that are not restarts. When the count is a multiple of 5 before it is
        /// incremented (the 1st, 6th, 11th load and so on), LoadLevel picks a new background color.
        /// </summary>
        private int loadLevelCount;

        /// <summary>
        /// Starting in Startup makes the first LoadLevel use LevelInOnly. SetCutAniNo rerolls
        /// currentAniNo away from its initial value of 1.
        /// </summary>
        void Awake()
        {
            mLevelState = LevelState.Startup;

            SetCutAniNo();
        }

        #region --------------------  Endless Mode  -----------------------

        /// <summary>
        /// Endless mode is read from the saved campaign level: a CurrentLevel above maxLevelCount
        /// (default 1 when unset) means endless. GetNextLevel stores maxLevelCount + 1 on entering
        /// endless mode, and none of the shown methods lowers it again after that.
        /// </summary>
        public bool IsEndlessMode()
        {
            if (PlayerPrefs.GetInt("CurrentLevel", 1) > maxLevelCount)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// True when the level after CurrentLevel would pass maxLevelCount. With 90 levels,
        /// CurrentLevel 89 gives false and 90 gives true, so advancing from level 90 enters endless
        /// mode.
        /// </summary>
        public bool IsNextEndlessMode()
        {
            if (PlayerPrefs.GetInt("CurrentLevel", 1) + 1> maxLevelCount)
            {
                return true;
            }

            return false;
        }

        public int GetEndlessScore()
        {
            return PlayerPrefs.GetInt("EndlessCurrentScore", 0);
        }

        /// <summary>
        /// Increments the saved endless score. When the new score passes the saved best, it stores
        /// the new best and submits it through GameAchievement. Success and Skip each call it once
        /// per endless level.
        /// </summary>
        public void AddEndlessScore()
        {
            int score = GetEndlessScore();
            score++;
            PlayerPrefs.SetInt("EndlessCurrentScore", score);

            if (GetBestEndlessScore() < score)
            {
                PlayerPrefs.SetInt("EndlessBestScore", score);
                Singleton<GameAchievement>.Instance.SubmitTopScore();
            }
        }

        /// <summary>
        /// Also restarts the totalUseTime stamp, which Success later converts into seconds.
        /// </summary>
        public void ResetEndlessScore()
        {
            PlayerPrefs.SetInt("EndlessCurrentScore", 0);
            totalUseTime = Time.realtimeSinceStartup;
        }

        public int GetBestEndlessScore()
        {
            return PlayerPrefs.GetInt("EndlessBestScore", 0);
        }

        /// <summary>
        /// Fills the list with every level number from 1 to maxLevelCount and shuffles it, so each
        /// level comes up once per cycle before any repeats.
        /// </summary>
        public void ReCreateEndlessLevelList()
        {
            mEndLessLevelList.Clear();
            for (int i = 1; i <= maxLevelCount; i++)
            {
                mEndLessLevelList.Add(i);
            }

            CandyUtils.Reshuffle(mEndLessLevelList);
            Debug.Log(mEndLessLevelList.ToString()); 
        }

        #endregion

        #region --------------------  Test Mode  --------------------

        /// <summary>
        /// Maps a number to the level asset to load. Endless numbers already come from the shuffled
        /// pool and pass through unchanged. Campaign numbers are looked up in LevelTemplate by
        /// their string form, and GameManager.isLevelTypeA chooses the A or B column.
        /// </summary>
        public int GetRealLevel(int levelNo)
        {
            if (IsEndlessMode())
            {
                return levelNo;
            }
            else
            {
                if (Singleton<GameManager>.Instance.isLevelTypeA)
                {
                    return LevelTemplate.Tem(levelNo.ToString()).LevelTypeA;
                }
                else
                {
                    return LevelTemplate.Tem(levelNo.ToString()).LevelTypeB;
                }
            }
        }

        /// <summary>
        /// Returns the saved endless level in endless mode and the saved campaign level otherwise;
        /// both default to 1 when unset.
        /// </summary>
        public int GetCurrentLevel()
        {
            if (IsEndlessMode())
            {
                return PlayerPrefs.GetInt("EndlessCurrentLevel", 1);
            }
            else
            {
                return PlayerPrefs.GetInt("CurrentLevel", 1);
            }
        }

        /// <summary>
        /// The shown number is a counter separate from the real level and keeps counting past
        /// maxLevelCount. When it is unset (-1), it is seeded with 91 in endless mode or with the
        /// current campaign level, saved, and then read back.
        /// </summary>
        public int GetShowLevel()
        {
            int showLevel = PlayerPrefs.GetInt("CurrentShowLevel",-1);

            if (showLevel == -1)
            {
                if (IsEndlessMode())
                {
                    showLevel = 91;
                }
                else
                {
                    showLevel = GetCurrentLevel();
                }

                PlayerPrefs.SetInt("CurrentShowLevel", showLevel);
            }
            return PlayerPrefs.GetInt("CurrentShowLevel",-1);
        }

        /// <summary>
        /// Advances both counters. The shown level always grows by one. The real level either steps
        /// to CurrentLevel + 1 or, when that would pass maxLevelCount, pops the next shuffled
        /// endless level. Example with CurrentLevel 90: IsNextEndlessMode is true, the pool is
        /// built if empty, its first entry (say 37) becomes EndlessCurrentLevel, CurrentLevel
        /// becomes 91, and 37 is returned.
        /// </summary>
        public int GetNextLevel()
        {
            int nextLevel = GetShowLevel() + 1;
            PlayerPrefs.SetInt("CurrentShowLevel", nextLevel);


            if (IsNextEndlessMode())
            {
                if (mEndLessLevelList.Count==0)
                {
                    ReCreateEndlessLevelList();
                }
                
                // Taking index 0 and then removing it consumes the queue in shuffled order. The
                // Count check above keeps this from reading an empty list.
                int endlessLevel = mEndLessLevelList[0];
                mEndLessLevelList.RemoveAt(0);
                PlayerPrefs.SetInt("EndlessCurrentLevel",endlessLevel );
                // Pinning CurrentLevel at maxLevelCount + 1 is what makes IsEndlessMode true from
                // now on.
                PlayerPrefs.SetInt("CurrentLevel", maxLevelCount + 1);
                
                return endlessLevel;
            }
            else
            {
                int nextRealLevel = GetCurrentLevel() + 1;
                PlayerPrefs.SetInt("CurrentLevel", nextRealLevel);

                return nextRealLevel;
            }
        }

        /// <summary>
        /// Steps the shown level down, never below 1. In endless mode the real level is a random
        /// pick instead, and because integer Random.Range excludes its upper bound, the pick runs
        /// from 1 to maxLevelCount - 1. In campaign mode CurrentLevel is decremented with the same
        /// floor of 1.
        /// </summary>
        public int GetPrevLevel()
        {
            int prevLevel = GetShowLevel() - 1;
            if (prevLevel < 1)
            {
                prevLevel = 1;
            }
            PlayerPrefs.SetInt("CurrentShowLevel", prevLevel);

            if (IsEndlessMode())
            {
                int randomEndLess = UnityEngine.Random.Range(1, maxLevelCount);
                PlayerPrefs.SetInt("EndlessCurrentLevel",randomEndLess );
                return randomEndLess;
            }
            else
            {
                int nextLevel = GetCurrentLevel() - 1;
                if (nextLevel < 1)
                {
                    nextLevel = 1;
                }
                PlayerPrefs.SetInt("CurrentLevel", nextLevel);
                return nextLevel;
            }
        }


        #endregion

        /// <summary>
        /// 重置关卡数据
        /// </summary>
        private void Reset()
        {
            // Empties every per-level registry so the next load's AddObject calls start fresh.
            // Objects of the old level are not touched here, so the AniLevelOut tweens keep the
            // transforms they captured.
            allObject.Clear();
            allTargetList.Clear();
            allTriggerWall.Clear();
            allTrigger.Clear();
            allTransList.Clear();
            allTrans.Clear();
            allGuardList.Clear();
            allWallList.Clear();
            allSpike.Clear();

            exit = null;
            player = null;

            isDie = false;
            isPause = false;
            isShowExit = false;
            isSuccess = false;
            isSuccessOut = false;

            getItemCount = 0;

            currentStartTime = 0;
            // A restart keeps the total timers and the retry and reborn counts, so analytics and
            // the skip checks see every attempt at the same level.
            if (!m_isRestart)
            {
                totalStartTime = 0;
                totalUseTime = Time.realtimeSinceStartup;

                rebornCount = 0;
                retryCount = 0;
            }
        }

        /// <summary>
        /// 加载关卡数据
        /// </summary>
        /// <param name="levelNo"></param>
        public void LoadLevel(int levelNo)
        {
            // Reset runs first, so a caller must use anything it needs from the old level before
            // this call, as LevelFinishOut does with AniLevelOut.
            Reset();

            if (!m_isRestart)
            {
                // The first load that is not a restart, and every fifth one after it, passes the
                // current index as the set to avoid and repaints the background. Restarts repaint
                // with the unchanged color.
                if (loadLevelCount%5==0)
                {
                    currentColorIndex = CandyUtils.RandomIntNotRepeat(1, 6, new HashSet<int>() { currentColorIndex });
                    
                    FadeBg();
                }
                loadLevelCount++;
            }
            else
            {
                FadeBg();
            }
            
            
            // 读取关卡数据文件
            LevelScriptObject levelData = Resources.Load<LevelScriptObject>(string.Format("Level/level{0}", levelNo));

            
            // 读取地图数据模型
            List<int> map = new List<int>(levelData.map);

            // Each map index gets two CreateObjectBase calls, first with false and then with true.
            // Nothing else in LoadLevel fills allTargetList or exit, so the checks below see only
            // what AddObject received during these calls. If the asset is missing, Resources.Load
            // returns null, and reading levelData.map above throws.
            for (int index = 0; index < map.Count; index++)
            {
                ObjectBase.CreateObjectBase(levelData, index, false);
                ObjectBase.CreateObjectBase(levelData, index, true);
            }

            // Example: width 17 gives 1 + (17 - 13) * 0.05 = 1.2. Any width of 13 or less gives
            // exactly 1 because of the Max.
            SpeedScale = 1 + (Mathf.Max(levelData.width, 13) - 13) * 0.05f;
            if (SpeedScale <= 1)
            {
                SpeedScale = 1;
            }

            //如果该关卡存在目标点，则先隐藏 Exit 出口，等目标点都放到背包后，再显示 Exit
            if (allTargetList.Count > 0)
            {
                // Hiding the exit requires an Exit to have been registered. RefreshLevelStatus
                // shows it again when the last target is collected.
                isShowExit = false;
                exit.gameObject.SetActive(false);
            }
            else
            {
                isShowExit = true;
            }

            currentLevel = levelNo;
            width = levelData.width;
            height = levelData.height;
            
            
            Debug.Log("mLevelState:"+mLevelState);
            
            // Runs after the whole level is built, so the transition and LevelRealStart see every
            // registered transform.
            switch (mLevelState)
            {
                case LevelState.Startup:
                    LevelInOnly(true, LevelRealStart);
                    break;
                case LevelState.Success:
                    LevelOutAndIn(true, LevelRealStart);
                    break;
                case LevelState.Restart:
                    LevelInOnly(true, LevelRealStart);
                    break;
            }
        }

        /// <summary>
        /// Signature for the continuation passed to LevelInOnly and LevelOutAndIn; LoadLevel always
        /// passes LevelRealStart.
        /// </summary>
        public delegate void LevelFinishCallback();

        /// <summary>
        /// Called once the entry transition ends, and every registered transform must carry an
        /// ObjectBase. Swapping the two names changes which layer the Current and Next lookups
        /// return, so the layer just shown becomes Current and the other is parked at x -20 as the
        /// next Next.
        /// </summary>
        public void LevelRealStart()
        {
            foreach (Transform t in allTransList)
            {
                t.GetComponent<ObjectBase>().RealStart();
            }

            GameObject next = CandyUtils.FindGameObject("GameScene", "Next");
            GameObject current = CandyUtils.FindGameObject("GameScene", "Current");

            next.name = "Current";
            current.name = "Next";

            current.transform.localPosition = new Vector3(-20, 0, 0);

            // Fits the camera to the width and height stored by LoadLevel, which requires an
            // object named CM vcam1 with a CameraFOV.
            GameObject.Find("CM vcam1").GetComponent<CameraFOV>().SetFovWithLevelWidth(width, height);

            // Attempt timing starts only here, after the transition, so entry animation time does
            // not count toward CheckFailType's 10 second rule.
            currentStartTime = Time.realtimeSinceStartup;
        }

        /// <summary>
        /// 暂停
        /// </summary>
        public void LevelPause()
        {
            // The Unity null check on t skips transforms whose objects were already destroyed.
            isPause = true;
            foreach (Transform t in allTransList)
            {
                if (t)
                    t.GetComponent<ObjectBase>().SetPause();
            }
        }

        /// <summary>
        /// 继续
        /// </summary>
        public void LevelResume()
        {
            // Besides resuming every object, it rebuilds the in-level panel, which also restarts
            // currentStartTime.
            isPause = false;
            foreach (Transform t in allTransList)
            {
                if (t)
                    t.GetComponent<ObjectBase>().SetResume();
            }

            ShowNormalPanel();
        }

        public void FadeBg()
        {
            // currentColorIndex is one-based, while GradientImage.SetColor receives it zero-based.
            GameObject.Find("GameScene/Camera/BG").GetComponent<GradientImage>().SetColor(currentColorIndex - 1);
        }














        #region --------------------  LevelIn LevelOut Ani  --------------------





        /// <summary>
        /// Puts the Next layer at the origin without animating any objects. With isAni true, a
        /// DOTween sequence calls back after 0.501 seconds; with isAni false, the callback runs at
        /// once.
        /// </summary>
        private void LevelInOnly(bool isAni, LevelFinishCallback callback)
        {
            GameObject nextLayer = CandyUtils.FindGameObject("GameScene", "Next");
            GameObject currentLayer = CandyUtils.FindGameObject("GameScene", "Current");

            if (isAni)
            {
                nextLayer.transform.localPosition = new Vector3(0, 0, 0);

                Sequence s = DOTween.Sequence();
                s.AppendInterval(0.501f);
                s.AppendCallback(() => { callback?.Invoke(); });
            }
            else
            {
                nextLayer.transform.localPosition = new Vector3(0, 0, 0);
                callback?.Invoke();
            }
        }
        /// <summary>
        /// With isAni true, the Next layer waits at x -20 for 0.75 seconds while AniLevelOut's 0.75
        /// second tweens clear the old objects. It then moves to the origin and plays AniLevelIn
        /// with currentAniNo. 1.1 seconds later the Current layer moves to x 20 and the callback
        /// runs, 1.85 seconds after the call. The preceding out animation used the same
        /// currentAniNo, since AniLevelIn rerolls it only afterwards.
        /// </summary>
        private void LevelOutAndIn(bool isAni, LevelFinishCallback callback)
        {
            GameObject nextLayer = CandyUtils.FindGameObject("GameScene", "Next");
            GameObject currentLayer = CandyUtils.FindGameObject("GameScene", "Current");

            nextLayer.transform.localPosition = new Vector3(-20, 0, 0);

            if (isAni)
            {
                Sequence s = DOTween.Sequence();
                s.AppendInterval(0.75f);
                s.AppendCallback(() =>
                {
                    nextLayer.transform.localPosition = new Vector3(0f, 0, 0);

                    Vector3 bgOldPos = Vector3.zero;
                    Vector3 bgNewPos = Vector3.zero;

                    AniLevelIn(currentAniNo);
                });

                s.AppendInterval(1.1f);
                s.OnComplete(() =>
                {
                    currentLayer.transform.localPosition = new Vector3(20, 0, 0);
                   
                    callback?.Invoke();
                });
            }
            else
            {
                currentLayer.transform.localPosition = new Vector3(20, 0, 0);
                nextLayer.transform.localPosition = new Vector3(0, 0, 0);

                callback?.Invoke();
            }
        }

        /// <summary>
        /// 增加物品
        /// </summary>
        /// <param name="ob"></param>
        public void AddObject(ObjectBase ob)
        {
            // Every object goes into allTransList and allObject whatever its type; the type checks
            // add it to at most one typed list. For Exit and Player, the last object registered
            // replaces any earlier one.
            allTransList.Add(ob.transform);

            allObject.Add(ob);

            if (ob.GetObjectType() == ObjectBase.ObjectType.Target)
            {
                allTargetList.Add((Target) ob);
            }
            else if (ob.GetObjectType() == ObjectBase.ObjectType.Exit)
            {
                exit = (Exit) ob;
            }
            else if (ob.GetObjectType() == ObjectBase.ObjectType.Player)
            {
                player = (Player) ob;
            }
            else if (ob.GetObjectType() == ObjectBase.ObjectType.Item_Trigger)
            {
                allTrigger.Add((ItemTrigger) ob);
            }
            else if (ob.GetObjectType() == ObjectBase.ObjectType.Item_Trigger_Wall)
            {
                allTriggerWall.Add((ItemTriggerWall) ob);
            }
            else if (ob.GetObjectType() == ObjectBase.ObjectType.Item_Trans)
            {
                allTrans.Add((ItemTrans) ob);
            }
            else if (ob.GetObjectType() == ObjectBase.ObjectType.Guard)
            {
                // Only guards whose order is 0 are tracked for Success to kill. Guards with
                // another order still animate through allTransList.
                if (ob.order == 0)
                {
                    Guard guard = (Guard) ob;
                    allGuardList.Add(guard);
                }
            }
            else if (ob.GetObjectType() == ObjectBase.ObjectType.Wall)
            {
                allWallList.Add((Wall) ob);
            }
            else if (ob.GetObjectType() == ObjectBase.ObjectType.Item_Spike)
            {
                allSpike.Add((ItemSpike) ob);
            }
        }


        /// <summary>
        /// 刷新关卡逻辑 ,主要判断了当前目标点数为 0 和 显示出口
        /// </summary>
        public void RefreshLevelStatus()
        {
            //如果 背包内目标物 为 0 ，则显示出口
            if (!isShowExit && allTargetList.Count == 0)
            {
                // An exit must have been registered whenever the level started with targets. The
                // isShowExit flag makes this run once.
                exit.gameObject.SetActive(true);
                isShowExit = true;
            }
        }

        /// <summary>
        /// The position is read before the target is deactivated, so player.GetItem gets the spot
        /// where it stood. The target is removed before RefreshLevelStatus, so collecting the last
        /// one reveals the exit in the same call. getItemCount feeds CheckFailType.
        /// </summary>
        public void GetTarget(Target target)
        {
            Vector3 targetPos = target.transform.position;

            target.gameObject.SetActive(false);
            allTargetList.Remove(target);
            RefreshLevelStatus();
            player.GetItem(targetPos);
            getItemCount++;
        }

        /// <summary>
        /// Walls react only when the source trigger reports the Item_Trigger type and shares their
        /// id. Every ItemTrigger with the same id toggles, including the source itself when it is
        /// registered in allTrigger.
        /// </summary>
        public void TriggerOn(ItemTriggerBase trigger)
        {
            foreach (ItemTriggerWall itw in allTriggerWall)
            {
                if (trigger.GetObjectType() == ObjectBase.ObjectType.Item_Trigger &&
                    itw.GetObjectType() == ObjectBase.ObjectType.Item_Trigger_Wall
                    && itw.id == trigger.id)
                {
                    itw.TriggerWall();
                }
            }

            foreach (ItemTrigger itemTrigger in allTrigger)
            {
                if (itemTrigger.id == trigger.id)
                {
                    itemTrigger.TriggerSwitch();
                }
            }
        }

        public void SpikeTrigger(ItemSpike itemSpike)
        {
            itemSpike.StartShake();
        }

        /// <summary>
        /// 失败
        /// </summary>
        public void Die()
        {
            // Ignores repeated deaths and deaths after the level is won. The first death chooses a
            // fail panel through CheckFailType.
            if (!isDie && !isSuccess)
            {
                isDie = true;
                CheckFailType();
            }
        }

        /// <summary>
        /// Clears isDie so the next Die is accepted again. The reborn counts toward the skip
        /// thresholds and is reported as a levelstart event of type reborn.
        /// </summary>
        public void Reborn()
        {
            isDie = false;
            player.Reborn();

            rebornCount++;
            GameApplication.Instance.UnityAnalyticsCustom("levelstart",
                new Dictionary<string, object>()
                {
                    {"level", GetCurrentLevel()}, 
                    {"realLevel", GetRealLevel(GetCurrentLevel())}, 
                    {"levelType", (Singleton<GameManager>.Instance.isLevelTypeA ? "A" : "B")}, 
                    {"type", "reborn"}, 
                });
        }

        /// <summary>
        /// Counts as a finished level: the endless score rises, mLevelState becomes Success, the
        /// saved level advances through GetNextLevel and the scene reloads. The second levelstart
        /// event is sent only for campaign levels and comes after GetNextLevel, so it reports the
        /// new level. isInLevel is only passed to analytics.
        /// </summary>
        public void Skip(bool isInLevel = false)
        {
            Singleton<GameManager>.Instance.levelFinishCount++;
            Singleton<GameManager>.Instance.playcountBeforeEnterbackground++;

            if (IsEndlessMode())
            {
                AddEndlessScore();
            }

            GameApplication.Instance.UnityAnalyticsCustom("levelSkip", new Dictionary<string, object>
            {
                {"level", GetCurrentLevel()},
                {"realLevel", GetRealLevel(Singleton<LevelManager>.Instance.GetCurrentLevel())},
                {"levelType", (Singleton<GameManager>.Instance.isLevelTypeA ? "A" : "B")},
                {"reborn", rebornCount},
                {"retry", retryCount},
                {"isInLevel",isInLevel},
            });

            mLevelState = LevelState.Success;
            
            GetNextLevel();

            // Clearing the restart flag makes the next Reset zero the timers and counts for the
            // new level.
            m_isRestart = false;

            if (!IsEndlessMode())
            {
                GameApplication.Instance.UnityAnalyticsCustom("levelstart",
                    new Dictionary<string, object>()
                    {
                        {"level", GetCurrentLevel()},
                        {"realLevel", GetRealLevel(GetCurrentLevel())},
                        {"levelType", (Singleton<GameManager>.Instance.isLevelTypeA ? "A" : "B")},
                        {"type", "skip"},
                    });
            }

            LoadingScene.GotoScene(SceneManager.GetActiveScene().name, "LoadingScene");
        }

        /// <summary>
        /// 通关
        /// </summary>
        public void Success()
        {
            // Runs once per level. It kills the tracked guards, finishes the exit and plays one of
            // the sounds Pass1 to Pass7, because integer Random.Range(1, 8) excludes 8.
            if (!isSuccess)
            {
                mLevelState = LevelState.Success;

                isSuccess = true;
                player.Success();

                foreach (Guard guard in allGuardList)
                {
                    if (guard)
                        guard.Die();
                }

                exit.Finish();

                int r = UnityEngine.Random.Range(1, 8);
                
                
                SampleSound2D.PlayEffect("Pass" + r);

                if (!IsEndlessMode())
                {
                    // Converts the stamp set in Reset into whole seconds. Restarts keep that
                    // stamp, so the time covers every attempt at the level.
                    totalUseTime = Mathf.RoundToInt(Time.realtimeSinceStartup - totalUseTime);
                    GameApplication.Instance.UnityAnalyticsCustom("levelfinish",
                        new Dictionary<string, object>()
                        {
                            {"level", GetCurrentLevel()},
                            {"realLevel", GetRealLevel(GetCurrentLevel())},
                            {"levelType", (Singleton<GameManager>.Instance.isLevelTypeA ? "A" : "B")},
                            {"time", totalUseTime},
                            {"retry", retryCount},
                            {"reborn", rebornCount},
                        });
                }


                // In endless mode each win raises the score once, here after the campaign-only
                // analytics.
                Singleton<GameManager>.Instance.levelFinishCount++;
                Singleton<GameManager>.Instance.playcountBeforeEnterbackground++;

                if (IsEndlessMode())
                {
                    AddEndlessScore();
                }
            }
        }

        /// <summary>
        /// Looks for the partner teleporter, meaning the same id with a different order; the first
        /// match wins and the loop stops. Time.timeScale is halved for the world, while the jump
        /// tween, marked SetUpdate(true), runs on unscaled time. Its completion restores timeScale
        /// to 1, clears isTrans and ends the player's teleport state. With no partner nothing
        /// happens.
        /// </summary>
        public void Trans(ItemTrans trans, Transform playerTrans)
        {
            foreach (ItemTrans it in allTrans)
            {
                if (it.id == trans.id && it.order != trans.order)
                {
                    isTrans = true;

                    Time.timeScale = 0.5f;

                    Vector3 targetVector3 = it.transform.position;
                    // The landing point is the partner's position dropped to y 0. DOJump arcs
                    // there with power 7 in one hop over 0.5 seconds.
                    targetVector3.y = 0f;
                    float distance = Vector3.Distance(playerTrans.transform.position, targetVector3);


                    float transTime = 0.5f;

                    player.StartTrans(it.GetTransColor());

                    player.GetComponent<PlayerActor>().isJump = true;
                    
                    player.transform.LookAt(it.transform);
                    player.transform.eulerAngles = player.transform.eulerAngles - new Vector3(0, 90, 0);

                    playerTrans.transform.DOJump(targetVector3, 7, 1, transTime, false).OnComplete(() =>
                    {
                        isTrans =false;
                        
                        player.EndTrans();
                        
                        Time.timeScale = 1;

                        player.GetComponent<PlayerActor>().isJump = false;
                        
                    }).SetUpdate(true);
                    
                    it.PlayTransPrticle();
                    SampleSound2D.PlayEffect("Trans");
                    
                    GameApplication.Instance.TapticImpact(MTApplication.TapticImpactType.Light);
                    break;
                }
            }
        }

        /// <summary>
        /// 关卡结束
        /// </summary>
        public void LevelFinish()
        {
            // Restores the normal time scale, which Trans lowers to 0.5, and clears the restart
            // flag so LevelFinishOut treats this as a real advance.
            Time.timeScale = 1;
            
            m_isRestart = false;

            // With GameManager.isFinishStop set, the scene sways and ShowFinishContinue is called
            // on the in-level panel after 0.5 seconds. Otherwise LevelFinishOut runs by itself
            // after 1.5 seconds. The interstitial ad call below runs right away, not after the
            // sequence.
            if (Singleton<GameManager>.Instance.isFinishStop)
            {
                SceneRotateAni();
            }

            Singleton<GameAchievement>.Instance.CheckAchievement();

            GameObject.Find("CM vcam1").GetComponent<CameraFOV>().FovScale();


            Sequence s = DOTween.Sequence();
            if (Singleton<GameManager>.Instance.isFinishStop)
            {
                s.AppendInterval(0.5f);
                s.AppendCallback(() =>
                {
                    if (inlevelPanel)
                    {
                        inlevelPanel.ShowFinishContinue();
                    }
                });
            }
            else
            {
                s.AppendInterval(1.5f);
                s.AppendCallback(() => { LevelFinishOut(); });
            }




            // ShowFinishInterstitialAd
            Singleton<GameManager>.Instance.ShowFinishInterstitialAdWithLevel();
        }

        /// <summary>
        /// Order matters here. AniLevelOut must run while allTransList and player still describe
        /// the old level. GetNextLevel then advances PlayerPrefs so GetCurrentLevel returns the new
        /// level, and LoadLevel resets the lists and builds it. After a real advance the new level
        /// is paused behind the success panel; on a restart the in-level panel is shown instead.
        /// </summary>
        public void LevelFinishOut()
        {
            isSuccessOut = true;

            player.SuccessLeave();

            if (Singleton<GameManager>.Instance.isFinishStop)
            {
                SceneRotateStop();
            }

            // The tweens started here hold their own transform references, so they still destroy
            // the old objects after LoadLevel clears allTransList.
            AniLevelOut(currentAniNo);

            
            if (!m_isRestart)
            {
                GetNextLevel();
            }
                

            


            if (!m_isRestart)
            {
                ShowSuccessPanel();
            }

            

            

            // When mLevelState is Success, as Success leaves it, this load plays LevelOutAndIn.
            LoadLevel(GetRealLevel(GetCurrentLevel()));


            if (!m_isRestart)
            {
                LevelPause();
            }
            else
            {
                ShowNormalPanel();
            }
        }

        /// <summary>
        /// Level retry
        /// </summary>
        public void LevelRestart()
        {
            

            // An endless restart ends the run: the endlessfinish event reports the run length and
            // score, the score resets and a new run starts timing. A campaign restart logs a
            // levelstart of type retry. Both branches count a retry. m_isRestart is set last so
            // the reloaded level keeps its timers and counts.
            mLevelState = LevelState.Restart;
          
            if (IsEndlessMode())
            {
                // totalEndlessTime held the run's start stamp. It becomes rounded seconds here and
                // is set to a fresh stamp after the score reset.
                totalEndlessTime = Mathf.RoundToInt(Time.realtimeSinceStartup - totalEndlessTime);
                GameApplication.Instance.UnityAnalyticsCustom("endlessfinish", new Dictionary<string, object>()
                {
                    {"time",totalEndlessTime},
                    {"score",GetEndlessScore() },
                    {"realFailLevel",GetRealLevel(GetCurrentLevel())},
                });


                ResetEndlessScore();
                totalEndlessTime = Time.realtimeSinceStartup;
                
                GameApplication.Instance.UnityAnalyticsCustom("endlessstart", new Dictionary<string, object>()
                {
                    {"type","restart"},
                    {"realLevel",GetRealLevel(GetCurrentLevel())},
                });
                retryCount++;
            }
            else
            {
                retryCount++;
                GameApplication.Instance.UnityAnalyticsCustom("levelstart",
                    new Dictionary<string, object>()
                    {
                        {"level", GetCurrentLevel()}, 
                        {"realLevel", GetRealLevel(GetCurrentLevel())},
                        {"levelType", (Singleton<GameManager>.Instance.isLevelTypeA ? "A" : "B")},
                        {"type", "retry"},
                    });
            }
            
            m_isRestart = true;
            
            LoadingScene.GotoScene(SceneManager.GetActiveScene().name, "LoadingScene");
        }

        /// <summary>
        /// One sway loop takes 24 seconds: -5 degrees over 6, +10 over 12 and -5 over 6, ending at
        /// the start angle. It repeats until SceneRotateStop kills it by id. The camera noise
        /// component is looked up once, cached, and given gain values for the shake.
        /// </summary>
        void SceneRotateAni()
        {
            GameObject obj = CandyUtils.FindGameObject("GameScene", "Rotate");
            obj.transform.eulerAngles = Vector3.zero;


            Sequence sequence = DOTween.Sequence();

            sequence.Append(obj.transform.DOBlendableRotateBy(new Vector3(0, -5, 0), 6).SetEase(Ease.Linear));
            sequence.Append(obj.transform.DOBlendableRotateBy(new Vector3(0, 10, 0), 12).SetEase(Ease.Linear));
            sequence.Append(obj.transform.DOBlendableRotateBy(new Vector3(0, -5, 0), 6).SetEase(Ease.Linear));

            sequence.SetLoops(-1);
            // SceneRotateStop kills the tween through this id.
            sequence.SetId("SceneRotate");
            sequence.SetEase(Ease.Linear);

            
            if (!noise)
            {
                noise = GameObject.Find("CM vcam1").GetComponent<CinemachineVirtualCamera>()
                    .GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
            }
            noise.m_FrequencyGain = 0.2f;
            noise.m_AmplitudeGain = 0.5f;
        }

        /// <summary>
        /// Expects SceneRotateAni to have run first, since noise is fetched only there. LevelFinish
        /// and LevelFinishOut guard both calls with the same isFinishStop flag.
        /// </summary>
        void SceneRotateStop()
        {
            GameObject obj = CandyUtils.FindGameObject("GameScene", "Rotate");

            DG.Tweening.DOTween.Kill("SceneRotate");

            obj.transform.eulerAngles = Vector3.zero;

            noise.m_FrequencyGain = 0f;
            noise.m_AmplitudeGain = 0f;
        }

        CinemachineBasicMultiChannelPerlin noise;

        /// <summary>
        /// Plays exit style no (1 to 7) on every registered transform of the finishing level; other
        /// numbers do nothing. The player is never tweened, only destroyed after a delay. Every
        /// other object is tweened over 0.75 seconds and destroyed when its tween completes, except
        /// in style 3, which destroys on a fixed 1 second timer.
        /// </summary>
        public void AniLevelOut(int no)
        {
            if (no == 1)
            {
                //全部移动到下方
                foreach (Transform t in allTransList)
                {
                    
                    if (t)
                    {
                        if (t == player.transform)
                        {
                            GameObject.Destroy(t.gameObject, 0.75f);
                        }
                        else
                        {
                            float addX = 0;
                            // Integer Random.Range excludes its upper bound, so each object drops
                            // 20 to 39 units.
                            float addY = UnityEngine.Random.Range(20, 40) * -1;
                            float addZ = 0;

                            t.DOBlendableLocalMoveBy(new Vector3(addX, addY, addZ), 0.75f)
                                .OnComplete(() => { GameObject.Destroy(t.gameObject); })
                                .SetEase(Ease.InSine);
                        }
                    }
                }
            }
            else if (no == 2)
            {
                //全部移动到下方，并且翻滚
                foreach (Transform t in allTransList)
                {
                    if (t)
                    {
                        if (t == player.transform)
                        {
                            GameObject.Destroy(t.gameObject, 0.75f);
                        }
                        else
                        {
                            // Each axis gets a random magnitude and a random sign, so objects
                            // scatter in every direction while spinning by up to 360 degrees per
                            // axis.
                            float addX = UnityEngine.Random.Range(15, 25) * Mathf.Sign(UnityEngine.Random.Range(-1f, 1f));
                            float addY = UnityEngine.Random.Range(20, 40) * Mathf.Sign(UnityEngine.Random.Range(-1f, 1f));
                            float addZ = UnityEngine.Random.Range(15, 25) * Mathf.Sign(UnityEngine.Random.Range(-1f, 1f));

                            Vector3 localEulerVector3 = new Vector3(
                                UnityEngine.Random.Range(-360, 360),
                                UnityEngine.Random.Range(-360, 360),
                                UnityEngine.Random.Range(-360, 360));


                            t.DOLocalRotate(localEulerVector3, 0.75f, RotateMode.LocalAxisAdd);
                            t.DOBlendableLocalMoveBy(new Vector3(addX, addY, addZ), 0.75f)
                                .OnComplete(() => { GameObject.Destroy(t.gameObject); })
                                .SetEase(Ease.InSine);
                        }
                    }
                }
            }
            else if (no == 3)
            {
                //缩小消失
                foreach (Transform t in allTransList)
                {
                    if (t)
                    {
                        if (t == player.transform)
                        {
                            GameObject.Destroy(t.gameObject, 1f);
                        }
                        else
                        {
                            // Destroy is scheduled at 1 second, which is no earlier than the
                            // longest shrink: a delay of up to 0.5 seconds plus the 0.5 second
                            // scale tween.
                            GameObject.Destroy(t.gameObject, 1f);
                            t.DOScale(Vector3.zero, 0.5f).SetDelay(UnityEngine.Random.Range(0, 0.5f));
                        }
                    }
                }
            }
            else if (no == 4)
            {
                //从中心点飞出
                int orderValue = 0;
                foreach (Transform t in allTransList)
                {
                    if (t)
                    {
                        if (t == player.transform)
                        {
                            GameObject.Destroy(t.gameObject, 0.75f);
                        }
                        else
                        {
                            float addX = 0;
                            // The drop grows with list order: the first live object falls 20, the
                            // next 22 and then 24, so later objects fall farther.
                            float addY = orderValue - 20;
                            float addZ = 0;
                            orderValue -= 2;

                            t.DOBlendableLocalMoveBy(new Vector3(addX, addY, addZ), 0.75f)
                                .OnComplete(() => { GameObject.Destroy(t.gameObject); })
                                .SetEase(Ease.InSine);
                        }
                    }
                }
            }
            else if (no == 5)
            {
                //左右飞出
                foreach (Transform t in allTransList)
                {
                    if (t)
                    {
                        if (t == player.transform)
                        {
                            GameObject.Destroy(t.gameObject, 0.75f);
                        }
                        else
                        {
                            // Each object is pushed away from the origin by 20 to 39 along both x
                            // and z; a coordinate of exactly 0 goes positive because Mathf.Sign(0)
                            // is 1. The y offset equals the current local y.
                            float addX = Mathf.Sign(t.localPosition.x) * UnityEngine.Random.Range(20, 40);
                            float addY = t.localPosition.y;
                            float addZ = Mathf.Sign(t.localPosition.z) * UnityEngine.Random.Range(20, 40);


                            t.DOBlendableLocalMoveBy(new Vector3(addX, addY, addZ), 0.75f)
                                .OnComplete(() => { GameObject.Destroy(t.gameObject); })
                                .SetEase(Ease.InSine);
                        }
                    }
                }
            }
            else if (no == 6)
            {
                //前后飞出
                foreach (Transform t in allTransList)
                {
                    if (t)
                    {
                        if (t == player.transform)
                        {
                            GameObject.Destroy(t.gameObject, 0.75f);
                        }
                        else
                        {
                            // The x and z offsets equal the current local x and z, so objects end
                            // at twice their distance from the origin in that plane. The vertical
                            // direction comes from the parity of the rounded-up x.
                            float addX = t.localPosition.x;
                            // Parity example: x 2.3 rounds up to 3, which is odd, giving side 1
                            // (up); x 1.7 rounds up to 2, which is even, giving side -1 (down).
                            // Abs turns the -1 remainder of negative odd values into 1.
                            int side = Mathf.Abs(Mathf.CeilToInt(t.localPosition.x) % 2);
                            if (side == 0)
                            {
                                side = -1;
                            }
                            else
                            {
                                side = 1;
                            }

                            float addY = side * UnityEngine.Random.Range(100, 80);
                            float addZ = t.localPosition.z;
                            t.DOBlendableLocalMoveBy(new Vector3(addX, addY, addZ), 0.75f)
                                .OnComplete(() => { GameObject.Destroy(t.gameObject); })
                                .SetEase(Ease.InSine);
                        }
                    }
                }
            }
            else if (no == 7)
            {
                //前后飞出
                foreach (Transform t in allTransList)
                {
                    if (t)
                    {
                        if (t == player.transform)
                        {
                            GameObject.Destroy(t.gameObject, 0.75f);
                        }
                        else
                        {
                            float addX = t.localPosition.x;
                            // Works like style 6, but the parity comes from z and the magnitude is
                            // 80 to 99.
                            int side = Mathf.Abs(Mathf.CeilToInt(t.localPosition.z) % 2);
                            if (side == 0)
                            {
                                side = -1;
                            }
                            else
                            {
                                side = 1;
                            }

                            float addY = side * UnityEngine.Random.Range(80, 100);
                            float addZ = t.localPosition.z;
                            t.DOBlendableLocalMoveBy(new Vector3(addX, addY, addZ), 0.75f)
                                .OnComplete(() => { GameObject.Destroy(t.gameObject); })
                                .SetEase(Ease.InSine);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Entry counterpart of AniLevelOut for the level just built. Each non-player object is
        /// moved to an offset start and tweened back to its laid-out local position, rotation or
        /// scale, mostly over 1 second with OutCirc; the player stays in place. Rerolling
        /// currentAniNo at the end sets the number for the next exit.
        /// </summary>
        public void AniLevelIn(int no)
        {
            if (no == 1)
            {
                //从下方飞起
                Vector3 to = Vector3.zero;
                Vector3 from = Vector3.zero;

                foreach (Transform t in allTransList)
                {
                    if (t && t!=player.transform)
                    {
                        to = t.transform.localPosition;

                        float addX = 0;
                        float addY = UnityEngine.Random.Range(20, 40) * -1;
                        float addZ = 0;
                        // Mirrors exit style 1: objects start 20 to 39 below their place and rise
                        // back.
                        from = t.transform.localPosition + new Vector3(addX, addY, addZ);
                        t.transform.localPosition = from;


                        t.DOLocalMove(to, 1).SetEase(Ease.OutCirc);
                    }
                }
            }
            else if (no == 2)
            {
                //翻滚出来
                Vector3 to = Vector3.zero;
                Vector3 from = Vector3.zero;
                Vector3 eulerAngles = Vector3.zero;

                foreach (Transform t in allTransList)
                {
                    if (t && t!=player.transform)
                    {
                        to = t.transform.localPosition;
                        // The angle is saved before it is randomized, so the rotation tween has
                        // the starting orientation to return to.
                        eulerAngles = t.transform.eulerAngles;
                        

                        float addX = UnityEngine.Random.Range(15, 25) * Mathf.Sign(UnityEngine.Random.Range(-1f, 1f));
                        float addY = UnityEngine.Random.Range(20, 40) * Mathf.Sign(UnityEngine.Random.Range(-1f, 1f));
                        float addZ = UnityEngine.Random.Range(15, 25) * Mathf.Sign(UnityEngine.Random.Range(-1f, 1f));
                        from = t.transform.localPosition + new Vector3(addX, addY, addZ);
                        t.transform.localPosition = from;

                        t.transform.eulerAngles = new Vector3(
                            UnityEngine.Random.Range(-360, 360),
                            UnityEngine.Random.Range(-360, 360),
                            UnityEngine.Random.Range(-360, 360));
                        t.DOLocalRotate(eulerAngles, 1);

                        t.DOLocalMove(to, 1).SetEase(Ease.OutCirc);
                    }
                }
            }
            else if (no == 3)
            {
                foreach (Transform t in allTransList)
                {
                    if (t && t!=player.transform)
                    {
                        bool active = t.gameObject.activeSelf;
                        // Objects start at zero scale and grow to Vector3.one over 0.5 seconds
                        // after a random delay of up to 0.5 seconds.
                        t.localScale=Vector3.zero;



                        Sequence s = DOTween.Sequence();
                        s.AppendInterval(UnityEngine.Random.Range(0f, 0.5f));
                        s.Append(t.DOScale(Vector3.one, 0.5f));
                    }
                }
            }
            else if (no == 4)
            {
                //从中小往四周张开
                int orderValue = 0;
                Vector3 to = Vector3.zero;
                Vector3 from = Vector3.zero;
                foreach (Transform t in allTransList)
                {
                    if (t && t!=player.transform)
                    {
                        to = t.transform.localPosition;

                        float addX = 0;
                        // Mirrors exit style 4: the first object starts 20 below its place and
                        // each later one 2 farther, giving a staggered rise.
                        float addY = orderValue + 20;
                        float addZ = 0;
                        orderValue += 2;
                        from = t.transform.localPosition - new Vector3(addX, addY, addZ);
                        t.transform.localPosition = from;


                        t.DOLocalMove(to, 1).SetEase(Ease.OutCirc);
                    }
                }
            }
            else if (no == 5)
            {
                //从左右边飞入
                Vector3 to = Vector3.zero;
                Vector3 from = Vector3.zero;
                foreach (Transform t in allTransList)
                {
                    if (t && t!=player.transform)
                    {
                        to = t.transform.localPosition;

                        // Each object starts out along the signs of its x and z, 20 to 39 away,
                        // and flies back toward the center.
                        float addX = Mathf.Sign(t.localPosition.x) * UnityEngine.Random.Range(20, 40);
                        float addY = 0;
                        float addZ = Mathf.Sign(t.localPosition.z) * UnityEngine.Random.Range(20, 40);
                        from = t.transform.localPosition + new Vector3(addX, addY, addZ);
                        t.transform.localPosition = from;

                        t.DOLocalMove(to, 1).SetEase(Ease.OutCirc);
                    }
                }
            }
            else if (no == 6)
            {
                //从后往前飞入
                Vector3 to = Vector3.zero;
                Vector3 from = Vector3.zero;
                foreach (Transform t in allTransList)
                {
                    if (t && t!=player.transform)
                    {
                        to = t.transform.localPosition;

                        float addX = 0;
                        // The parity of the rounded-up x sets whether the object comes from below
                        // or above; only y is offset.
                        int side = Mathf.Abs(Mathf.CeilToInt(t.localPosition.x) % 2);
                        if (side == 0)
                        {
                            side = -1;
                        }
                        else
                        {
                            side = 1;
                        }

                        float addY = side * UnityEngine.Random.Range(100, 80);
                        float addZ = 0;
                        from = t.transform.localPosition + new Vector3(addX, addY, addZ);
                        t.transform.localPosition = from;

                        t.DOLocalMove(to, 1).SetEase(Ease.OutCirc);
                    }
                }
            }
            else if (no == 7)
            {
                //从前后往两边飞入
                Vector3 to = Vector3.zero;
                Vector3 from = Vector3.zero;
                foreach (Transform t in allTransList)
                {
                    if (t && t!=player.transform)
                    {
                        to = t.transform.localPosition;

                        float addX = 0;
                        // Works like style 6 but is keyed on z parity, with an offset of 80 to 99.
                        int side = Mathf.Abs(Mathf.CeilToInt(t.localPosition.z) % 2);
                        if (side == 0)
                        {
                            side = -1;
                        }
                        else
                        {
                            side = 1;
                        }

                        float addY = side * UnityEngine.Random.Range(80, 100);
                        float addZ = 0;
                        from = t.transform.localPosition + new Vector3(addX, addY, addZ);
                        t.transform.localPosition = from;

                        t.DOLocalMove(to, 1).SetEase(Ease.OutCirc);
                    }
                }
            }


            // Rerolled after use, so the next AniLevelOut and the AniLevelIn that follows it share
            // a fresh number.
            SetCutAniNo();
        }

        /// <summary>
        /// Passes the current number in the exclusion set given to CandyUtils.RandomIntNotRepeat,
        /// with bounds 1 and 7.
        /// </summary>
        private void SetCutAniNo()
        {
            currentAniNo = CandyUtils.RandomIntNotRepeat(1, 7, new HashSet<int>() {currentAniNo});
        }

        #endregion
        
        
        #region --------------------失败后处理  --------------------

        /// <summary>
        /// The current in-level HUD panel. ShowNormalPanel replaces it, CloseNormalPanel fades it
        /// out, and LevelFinish calls ShowFinishContinue on it when it exists.
        /// </summary>
        InLevelPanel inlevelPanel;
        /// <summary>
        /// Throttled for 0.5 seconds by CandyUtils.CanClick under its own key. The first time the
        /// current level is above 60, it requests an in-game rating and stores isRate so the
        /// request happens only once. The HUD is closed before the success panel is created under
        /// Canvas.
        /// </summary>
        public void ShowSuccessPanel()
        {
            if (CandyUtils.CanClick("ShowSuccessPanel", 0.5f))
            {
                if (GetCurrentLevel() > 60 &&
                    PlayerPrefs.GetInt("isRate", 0) == 0)
                {
                    GameApplication.Instance.RateInGame();
                    PlayerPrefs.SetInt("isRate",1);
                }

                CloseNormalPanel();
                PanelManager.Create<SuccessPanel>("UI/Prefabs/SuccessPanel", GameObject.Find("Canvas"), null);
            }
        }

        /// <summary>
        /// Fail1Panel and Fail2Panel share the ShowFailPanel throttle key, so only one fail panel
        /// opens within 0.5 seconds. Both wire reborn to Reborn and retry to LevelRestart.
        /// </summary>
        public void ShowFail1Panel()
        {
            if (CandyUtils.CanClick("ShowFailPanel", 0.5f))
            {
                CloseNormalPanel();
                PanelManager.Create<FailPanel>("UI/Prefabs/Fail1Panel", GameObject.Find("Canvas"),
                    (panel) =>
                    {
                        panel.Event_OnRebornContinue += Reborn;
                        panel.Event_OnRetryClick += LevelRestart;
                    });
            }
        }

        public void ShowFail2Panel()
        {
            if (CandyUtils.CanClick("ShowFailPanel", 0.5f))
            {
                CloseNormalPanel();
                PanelManager.Create<FailPanel>("UI/Prefabs/Fail2Panel", GameObject.Find("Canvas"),
                    (panel) =>
                    {
                        panel.Event_OnRebornContinue += Reborn;
                        panel.Event_OnRetryClick += LevelRestart;
                    });
            }
        }

        /// <summary>
        /// Chooses Fail1 when the attempt showed progress: a collected target, a visible exit
        /// (which includes levels without targets), or more than 10 seconds since currentStartTime.
        /// Otherwise it chooses Fail2. Example: dying 4 seconds in with no target collected and the
        /// exit hidden opens Fail2.
        /// </summary>
        public void CheckFailType()
        {
            float currentUseTime = Time.realtimeSinceStartup-currentStartTime;
            
            SampleSound2D.PlayEffect("Fail");
            
            Debug.Log("getItemCount:"+getItemCount+" isShowExit:"+isShowExit+" currentUseTime:"+currentUseTime);
            
            
            if (getItemCount > 0 || isShowExit || currentUseTime>10)
            {
                ShowFail1Panel();
            }
            else
            {
                ShowFail2Panel();
            }
        }

        /// <summary>
        /// Counts reborns plus retries on this level. For example, 1 reborn and 2 retries make 3,
        /// which turns this true, while CheckShowSkip is already true at 2.
        /// </summary>
        public bool CheckShowSkipInLevel()
        {
            if (rebornCount + retryCount >= 3)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// True after more than 25 seconds since currentStartTime, which ShowNormalPanel and
        /// LevelRealStart refresh.
        /// </summary>
        public bool CheckShowSkipByTime()
        {
            float currentUseTime = Time.realtimeSinceStartup-currentStartTime;
            if (currentUseTime>25)
            {
                return true;
            }

            return false;
        }

        public bool CheckShowSkip()
        {
            if (rebornCount + retryCount >= 2)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Does nothing without a Canvas object. The old panel is destroyed at once rather than
        /// faded, and then a new InLevelPanel is created. The attempt timer restarts, and
        /// totalStartTime is set only if Reset zeroed it.
        /// </summary>
        public void ShowNormalPanel()
        {
            if (CandyUtils.CanClick("ShowNormalPanel", 0.5f))
            {
                GameObject parent = GameObject.Find("Canvas");
                if (!parent)
                {
                    return;
                }

                if (inlevelPanel)
                {
                    GameObject.Destroy(inlevelPanel.gameObject);
                    inlevelPanel = null;
                }

                inlevelPanel = PanelManager.Create<InLevelPanel>("UI/Prefabs/InLevelPanel", parent,
                    (panel) =>
                    {
                    });


                currentStartTime = Time.realtimeSinceStartup;
                if (totalStartTime == 0)
                {
                    totalStartTime = Time.realtimeSinceStartup;
                }
            }
        }

        /// <summary>
        /// Clears the reference right away, so later calls and ShowNormalPanel see no panel while
        /// the old one fades out.
        /// </summary>
        public void CloseNormalPanel()
        {
            if (inlevelPanel)
            {
                inlevelPanel.FadeOutAndDestroy();
                inlevelPanel = null;
            }
        }

        #endregion
    }
