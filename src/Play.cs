using UnityEngine;
using UnityEngine.Advertisements;
using System;
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

public class Play : MonoBehaviour
{
	public GameObject block_prefab; //Module 생성시 필요한 프리팹

	public static float block_WIDTH = 117; //모듈 너비
	public Transform BG; //현재 블록들이 있는 곳
	public Transform move_items; //이동시 움직이는블록들이 있는 곳

	[SerializeField]
	private Transform toDrag; //드래그한 오브젝트
	private int toDrag_num; //드래그한 오브젝트의 번호
	private Vector3 v_start; //드래그 시작점
	private Vector3 v_temp; //이전 프레임 드래그 점
	public Camera camera_0; //마우스에서 RayCast를 위한 카메라
	public Transform standPosition_A; //배경위치에 따른 A(왼쪽 아래) 위치
	public Transform standPosition_B; //배경위치에 따른 B(오른쪽 위) 위치	
	public Transform[] position_num; //블록 생성 위치 중점

	//드래그 여부, 처음 드래그 여부
	private bool ispress;
	private bool isfirst;

	//드래그 방향 결정
	private Direction dir;

	//점수
	public GameObject run; //인간이 달려나갈때 배경오브젝트
	public GameObject broke; //블록이 깨질때 배경오브젝트
	public GameObject bomb; //폭탄 턴제 부분 툭불어나오는 배경오브젝트
	public Transform[] random_runPosition; //인간이 달려나갈때 중간쯤에 가다가 멈추는 위치
	public GameObject effect_width; //무기 기능 가로 배경오브젝트
	public GameObject effect_height; //희귀 기능 세로 배경오브젝트
	private int score; //현재 점수 변수
	private int blockScore; //블록 하나당 점수

	//사운드
	public AudioSource[] audio_set;
	public AudioSource audio_run; //인간이 달릴때 나오는 사운드
	public AudioClip BGM; //백그라운드 음악
	public AudioClip broke_run; //블록이 깨질때 나오는 사운드
	public AudioClip run_clip; //인간이 달려나갈때 나오는 사운드
	public static float bgm_volume; //사운드 조절
	public static float effect_volume; //효과음 조절

	public UILabel label_score; //점수표

	public bool ItsFirst;

	public UISprite bgmVol_sprite;	// 배경음 아이콘 sprite
	public UISprite effectVol_sprite;	// 효과음 아이콘 sprite

	//함수들에서 사용하는 값(check 부분)
	private int[,] blocks_int = new int[6, 6];
	private Transform[,] blocks_transform = new Transform[6, 6];
	private List<Transform> blocks_list = new List<Transform>();
	private List<Transform> Delete_list = new List<Transform>();
	private List<int> CheckNum_list = new List<int>();
	private List<Vector3> Destroyed_position = new List<Vector3>();
	private List<int> drop_height_list = new List<int>();
	private List<Vector3> tempV3 = new List<Vector3>();
	private int best_score;
	private int count;
	private bool isMakeBlock;
	private bool isBig; //혹시모를 사이즈 커짐 방지

	//타이머
	public Transform timer;

	public UISpriteAnimation doctor;
	//결과화면
	public GameObject result;
	public UILabel result_score;

	//게임 일시정지
	public GameObject QuitPopup;

	//블록이 꽉 차는지 체크 string 변경 불가피
	public Transform min;
	public Transform max;
	private bool isPlaying;
	private int wait_count;
	private int loofcount;
	public TweenPosition title_left;
	public TweenPosition title_right;
	public TweenPosition playbutton;
	private bool isStart;
	public AudioClip opendoor;
	private void Start()
	{
		//광고
		Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");

		//BGM, Effect 로컬저장된 파일에 따라 sprite 그림 결정

		bgm_volume = PlayerPrefs.GetFloat("BGM_volume", 0.3f);
		effect_volume = PlayerPrefs.GetFloat("Effect_volume", 1);
		if(bgm_volume > 0)
		{
			bgmVol_sprite.spriteName = "zombie_option_music_on";
			Soundmanager.PlayBGM(BGM, bgm_volume);
		}
		else
			bgmVol_sprite.spriteName = "zombie_option_music_off";
		if(effect_volume > 0)
			effectVol_sprite.spriteName = "zombie_option_sound_on";
		else
			effectVol_sprite.spriteName = "zombie_option_sound_off";

		//블록 6x6 기본 위치 조정
		for (int i = 0; i < position_num.Length; i++)
		{
			position_num[i].localPosition = new Vector3((i % 6) * block_WIDTH, (i / 6) * block_WIDTH, 0f);
		}

		//점수, 최고기록 리셋
		best_score = PlayerPrefs.GetInt("BestScore", 0);
		label_score.text = "Best: " + best_score.ToString();
		//게임 실행
		PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesPlatform.Activate();
		Social.localUser.Authenticate((bool success) =>
		{
			Debug.Log(" - Social:SingIn= " + success.ToString());
		});

		isStart = false;
	}
	
	public void GoogleSignIn()
	{
		if(PlayGamesPlatform.Instance.IsAuthenticated())
		{
                Google_Open();
		}
		else
		{
			Social.localUser.Authenticate((bool success) => { });
		}
	}
	public void GoogleSignOut()
	{
		((PlayGamesPlatform)Social.Active).SignOut();
            Google_Close();
	}
	public void ShowLeaderboard()
	{
		string leaderBoardID = "YOUR_LEADERBOARD_ID";
		int savedBestScore = PlayerPrefs.GetInt("BestScore", 0);
		if (savedBestScore > 0)
		{
			Social.ReportScore(savedBestScore, leaderBoardID, (bool success) => { });
		}
		Social.ShowLeaderboardUI();
	}
	
	private IEnumerator DoctorAngry()
	{
		doctor.namePrefix = "doctor_angry";
		// Holds the angry animation until frame 7 is shown, then goes back to idle after 0.2 s.
		while (true)
		{
			yield return null;
			if (doctor.transform.GetComponent<UISprite>().spriteName == "doctor_angry_7")
			{
				yield return new WaitForSeconds(0.2f);
				doctor.namePrefix = "doctor_idle";
				break;
			}
		}
	}

	public void LinkRunZombie()
	{
		Application.OpenURL("market://details?id=com.WelreMex.RunZombie");
	}

	//결과화면 부분
	//게임 오버 여부에 따른 결과 화면
	void OpenResult() {
		// The best score is saved and reported only when beaten.
		if (score > best_score) {
			PlayerPrefs.SetInt("BestScore", score);
			best_score = score;
			Social.ReportScore(best_score, "YOUR_LEADERBOARD_ID", (bool success) => { });
		}
		result_score.text = score.ToString();
		result.SetActive(true);
	}
	//결과 화면에서 버튼을 누른 후 닫기
	public void CloseResult() {
            StartCoroutine(CloseResult_Co());          
	}

	private IEnumerator CloseResult_Co()
	{
            // One in four chance (r == 1 out of 0..3) to wait for and show a video ad before
            // returning to the title.
            int r = UnityEngine.Random.Range(0, 4);
            if (r == 1)
            {
                  // This waits every frame until the ad is ready, for at most 3 s, and shows it only if it is.
                  float giveUp = Time.time + 3f;
                  while (!Advertisement.IsReady("video") && Time.time < giveUp)
                  {
                        yield return null;
                  }
                  if (Advertisement.IsReady("video"))
                        Advertisement.Show("video");       
            }
            Soundmanager.PlayVoice(opendoor, effect_volume);
            result.SetActive(false);
            label_score.text = "Best: " + best_score.ToString();
		  title_left.PlayReverse();
		  title_right.PlayReverse();
		  playbutton.PlayReverse();
		  isStart = false;
	}

	//일시정지 팝업창
	public void QuitYes()
	{
		Application.Quit();
	}
	public void QuitNo()
	{
		QuitPopup.SetActive(false);
      }

	//-------------------------------Update 함수--------------------------------//
	void Update()
	{
		//일시정지 키
		if(Input.GetKeyDown(KeyCode.Escape)
			 )
		{
            QuitPopup.SetActive(true);
		}
		//게임 진행 여부
		if (isPlaying)
		{
			//게임 타이머
			if (timer.localPosition.x > -555)
			{
				timer.localPosition -= new Vector3(0.4f * 60 * Time.deltaTime, 0, 0);
			}
			else
			{
				timer.localPosition = new Vector3(-600, 0, 0);
				isPlaying = false;
				ispress = false;
				OpenResult();
			}

			//0: 마우스 버튼 누를 때
			if (Input.GetMouseButtonDown(0))
			{
				//드래그가 아직 시작되지 않았을 때
				if (!ispress)
				{
					RaycastHit hit; //드래그 좌표
					Ray ray = camera_0.ScreenPointToRay(Input.mousePosition);
					//마우스가 닿았을 때
					if (Physics.Raycast(ray, out hit))
					{
						//마우스가 닿은 좌표, 이전 프레임 좌표
						if (hit.transform.tag == "Player")
						{
							move_items.localPosition = Vector3.zero; //이동되고 있는 블록들 위치 초기화
							// The draggable visual is child 0. The hit object's name is its cell
							// index, which is parsed as toDrag_num.
							toDrag = hit.transform.GetChild(0); //움직이는 부분이 0번 위치에 있으므로
							toDrag_num = int.Parse(toDrag.parent.name); //움직이는 블록이 어떤 번호인지 나타냄
							ispress = true; //드래그 시작
							v_start = hit.point;
							v_temp = hit.point;
							count = 0; //드래그 후 직선의 방향 체크 초기화
							// BG's collider is on only while dragging, so the ray still hits
							// something when the pointer moves between blocks.
							BG.GetComponent<BoxCollider>().enabled = true; //BG에 boxcollider를 통해 마우스 인식
						}
					}
				}
			}
			//1. 마우스 버튼 뗄 때
			else if (ispress && Input.GetMouseButtonUp(0))
			{
				//1-1. 비고정 블록들로 바로 움직이는 부분을 계산해서 뮨제 생기는 것을 방지하기 위해 ispress 부분을 문제없이 처리한 이후 계산

				//1-2. 블록들을 고정
				for (int i = blocks_list.Count - 1; i >= 0; i--)
				{
					PositionUpdate(blocks_list[i], false, false); //블록들을 고정하는데 고정된 것으로 처리 x
				}

				//1-3. 블록 이동 후 처리
				bool isClear = false;

				//1-4. 새로 이동한 블록 처리
				for (int i = 0; i < blocks_transform.GetLength(0); i++)
				{
					for (int j = 0; j < blocks_transform.GetLength(1); j++)
					{
						Delete_list.Clear();
						CheckNum_list.Clear();
						Check_Delete(i, j);
						if (Delete_list.Count > 2)
						{
							isClear = true;
						}
					}
				}

				//1-5. 조건에 따라 처리
				if (isClear)
				{
					//조건을 만족한 것이 있으면 블록들을 고정된(Player) 것으로 처리, 비우기 처리 후 새로 생성해야 하는 블록들 생성, 판 떨어지게 하여 배치하고 코루틴 시작
					for (int i = blocks_list.Count - 1; i >= 0; i--)
					{
						PositionUpdate(blocks_list[i], true, true); //고정하고 블록들을 고정된(Player) 것으로 처리
					}
                    blocks_list.Clear();
					Destroyed_position.Clear();
					StartCoroutine(MakeBlockandDrop(0.2f)); //코루틴 실행
				}
				else
				{
					//조건을 만족하지 못하면 원래 있던 위치로 이동
					for (int i = blocks_list.Count - 1; i >= 0; i--)
					{
						// On an undo everything goes back under move_items, and ReturnMoveItem
						// slides it to zero before placing the blocks again.
						blocks_list[i].parent = move_items; //원래 있던 위치로 돌아가게 하기 위해서
					}
					StartCoroutine(ReturnMoveItem());
				}

				//1-6. 드래그 시작 상태 해제, 조건 체크를 위한 boxCollider 비활성화
				ispress = false; //ispress는 드래그 시작이 true고 마우스 좌표에 조건 비교 처리해서 false로 처리
				BG.GetComponent<BoxCollider>().enabled = false;
			}

			//2: 마우스 버튼을 누르고 있을 때
			else if (ispress)
			{
				RaycastHit hit; //드래그 좌표
				Ray ray = camera_0.ScreenPointToRay(Input.mousePosition);
				count++;

				//2-1. 지속시에 별다른 처리를 하지 않고 마우스가 가는 바 방향에 따라 처리
				if (count == 7)
					isfirst = true;
				//마우스 좌표가 어디에 있는지 가져옴
				if (Physics.Raycast(ray, out hit))
				{
					//2-2.1 드래그 시작시에 가로, 새로 여부 판단
					if (isfirst)
					{
						isfirst = false;
						isMakeBlock = true;
						if (Mathf.Abs(v_start.x - hit.point.x) > Mathf.Abs(v_start.y - hit.point.y))
						{
							dir = Direction.horizon;
						}
						else
						{
							dir = Direction.vertical;
						}
					}
					else
					{
						// Blocks are only grabbed after the axis is fixed on frame 7. Moving
						// move_items along only that axis keeps the drag to one row or column.
						if (!isfirst && count > 7) //돌아올 때는 안 만들어짐 하지만 같은 줄에는 두 개이지 않게 처리했기 때문에 문제 없음
						{
							//2-2.2 드래그 방향이 가로면 가로로만 처리
							if (dir == Direction.horizon)
							{
								if (isMakeBlock)
								{
									// The row is moved under move_items, and copies are added six
									// cells to each side of it. This lets the row wrap visually
									// while it slides; on release PositionUpdate destroys the
									// copies that end up off the board.
									for (int i = 0; i < 6; i++)
									{
										blocks_transform[toDrag_num / 6, i].parent = move_items;
										blocks_list.Add(blocks_transform[toDrag_num / 6, i]);
									}
									for (int i = 0; i < 6; i++)
									{
										// Copies must get rand = false so they keep their source's
										// name and special status.
										blocks_list.Add(MakeBlock(blocks_transform[toDrag_num / 6, i].gameObject, move_items, blocks_transform[toDrag_num / 6, i].name, blocks_transform[toDrag_num / 6, 5].localPosition + new Vector3(block_WIDTH * (i + 1), 0, 0), false));
										blocks_list.Add(MakeBlock(blocks_transform[toDrag_num / 6, 5 - i].gameObject, move_items, blocks_transform[toDrag_num / 6, 5 - i].name, blocks_transform[toDrag_num / 6, 0].localPosition - new Vector3(block_WIDTH * (i + 1), 0, 0), false));
									}
									isMakeBlock = false;
								}
								move_items.position += new Vector3(hit.point.x - v_temp.x, 0, 0);
							}
							//2-2.3 드래그 방향이 새로면 새로 처리
							else if (dir == Direction.vertical)
							{
								if (isMakeBlock)
								{
									for (int i = 0; i < 6; i++)
									{
										blocks_transform[i, toDrag_num % 6].parent = move_items;
										blocks_list.Add(blocks_transform[i, toDrag_num % 6]);
									}
									for (int i = 0; i < 6; i++)
									{
										blocks_list.Add(MakeBlock(blocks_transform[i, toDrag_num % 6].gameObject, move_items, blocks_transform[i, toDrag_num % 6].name, blocks_transform[5, toDrag_num % 6].localPosition + new Vector3(0, block_WIDTH * (i + 1), 0), false));
										blocks_list.Add(MakeBlock(blocks_transform[5 - i, toDrag_num % 6].gameObject, move_items, blocks_transform[5 - i, toDrag_num % 6].name, blocks_transform[0, toDrag_num % 6].localPosition - new Vector3(0, block_WIDTH * (i + 1), 0), false));

									}
									isMakeBlock = false;
								}
								move_items.position += new Vector3(0, hit.point.y - v_temp.y, 0);
							}
						}
					}
					v_temp = hit.point;
				}
			}
		}
	}

	private int soundnum;
	/// <summary>
	/// Cascade loop: clear matches, spawn new blocks above each hole, drop everything, and repeat
	/// until Delete finds nothing. isPlaying stays false for the whole loop, so input and the timer
	/// pause.
	/// </summary>
	private IEnumerator MakeBlockandDrop(float time) //Initialize와 같이 루프 처리
	{
		isPlaying = false;
		bool loof = true;
		loofcount = 0;
		blockScore = 5;
		while (loof)
		{
			loofcount++;
			wait_count = 5;
			// Each later cascade round is worth one more point per block. It starts at 6 on the
			// first pass.
			blockScore++;
			//연속으로 터지면 의사 화난 표정 처리
			if (loofcount > 2)
			{
				StartCoroutine(DoctorAngry());
				loofcount = 0;
			}
			yield return new WaitForSeconds(time);
			loof = Delete(true);
			// wait_count starts at 5 (0.5 s). Delete_Special raises it while it runs, so the
			// refill waits for chained clears.
			while (wait_count > 0)
			{
				yield return new WaitForSeconds(0.1f);
				wait_count--;
			}
			blocks_list.Clear();
			drop_height_list.Clear();
			for (int i = 0; i < Destroyed_position.Count; i++)
			{
				int drop_height = 0; //몇 개의 블록이 떨어뜨리는 지 파악하 좌표는 초록점 파악하는 변수
				// drop_height counts the holes in this hole's column. Every new block in a column
				// falls the same number of cells.
				for (int j = 0; j < Destroyed_position.Count; j++) //Initialize와 같이 개수만큼 갱신하므로
				{
					if (Destroyed_position[i].x == Destroyed_position[j].x)
					{
						drop_height++;
					}
				}
				if (i == 0)
				{
					blocks_list.Add(MakeBlock(block_prefab, BG, UnityEngine.Random.Range(0, 7).ToString(), new Vector3(Destroyed_position[i].x, block_WIDTH * 6, 0), true));
					drop_height_list.Add(drop_height);
				}
				else
				{
					// New blocks in the same column are stacked above the board one cell apart.
					// For example, with two holes in column x, they spawn at heights 6 and 7
					// (times block_WIDTH), and both fall 2 cells to rows 4 and 5.
					int sameLine = 0;
					for (int j = 0; j < i; j++)
					{
						if (Destroyed_position[i].x == Destroyed_position[j].x)
						{
							sameLine += 1;
						}
					}
					blocks_list.Add(MakeBlock(block_prefab, BG, UnityEngine.Random.Range(0, 7).ToString(), new Vector3(Destroyed_position[i].x, block_WIDTH * 6 + block_WIDTH * sameLine, 0), true));
                    drop_height_list.Add(drop_height);
				}
			}
			yield return new WaitForSeconds(time);
			//삭제하지 않았던 기존 기본 블록들까지 떨어지게 하기 위해
			for (int i = 0; i < blocks_transform.GetLength(0); i++)
			{
				for (int j = 0; j < blocks_transform.GetLength(1); j++)
				{
					if (blocks_transform[i, j] != null)
					{
						// Only settled blocks fall. Each one drops by the number of cleared cells
						// below it in the same column.
						if (blocks_transform[i, j].parent.tag == "Player")
						{
							int drop_height = 0;
							for (int k = 0; k < Destroyed_position.Count; k++)
							{
								if(Destroyed_position[k].x == blocks_transform[i, j].parent.localPosition.x)
								{
									if (Destroyed_position[k].y < blocks_transform[i, j].parent.localPosition.y)
									{
										drop_height++;
									}
								}
							}
							if (drop_height > 0)
							{
								blocks_transform[i, j].parent = BG;
								blocks_list.Add(blocks_transform[i, j]);
								drop_height_list.Add(drop_height);
							}
						}
					}
				}
			}
			float speed = 1000;
			tempV3.Clear();
            for (int i = 0; i < blocks_list.Count; i++)
            {
                // Targets are worked out once up front. tempV3, blocks_list and drop_height_list
                // stay index-aligned, so all three must be removed at the same index.
                tempV3.Add(blocks_list[i].localPosition - new Vector3(0, block_WIDTH * drop_height_list[i], 0));
            }
            while (blocks_list.Count > 0)
            {
                // The loop walks backwards so RemoveAt does not skip the next entry.
                for(int i = blocks_list.Count - 1; i >= 0; i--)
                {
                    blocks_list[i].localPosition = Vector3.MoveTowards(blocks_list[i].localPosition, tempV3[i], speed * Time.deltaTime);
                    // The block snaps onto the grid once it is within 0.2 units of its target.
                    if (Mathf.Abs(blocks_list[i].localPosition.y - tempV3[i].y) < 0.2f)
                    {
                        PositionUpdate(blocks_list[i], true, true);
                        blocks_list[i].parent.tag = "Player";
						blocks_list.RemoveAt(i);
						drop_height_list.RemoveAt(i);
						tempV3.RemoveAt(i);
					}
				}
                yield return null;
			}
		}
		isPlaying = true;
	}
	//현재 이동하던 블록들을 원래 위치로 이동
	private IEnumerator ReturnMoveItem()
	{
		isPlaying = false;
		float speed = 2000;
        while (true)
        {
            move_items.localPosition = Vector3.MoveTowards(move_items.localPosition, Vector3.zero, speed * Time.deltaTime);
            yield return null;
            if (Vector3.Distance(move_items.localPosition, Vector3.zero) < 0.1)
            {
                move_items.localPosition = Vector3.zero;
                for (int i = blocks_list.Count - 1; i >= 0; i--)
                {
                  PositionUpdate(blocks_list[i], true,true);
                }
                blocks_list.Clear();
                break;
            }
        }
		isPlaying = true;
	}

	public void PlayButton()
	{
		// isStart blocks a second init while one is running. CloseResult_Co clears it.
		if (!isStart)
		{
            isStart = true;
               StartCoroutine(init());
		}
	}
	//시작하자마자 배경화면만 있고 제일 먼저 하는 초기화
	private IEnumerator init()
	{
		score = 0;
            label_score.text = "0";

		//일단 보드에 있는 것 다 지우기
		for (int i = 0; i < blocks_transform.GetLength(0); i++)
		{
			for (int j = 0; j < blocks_transform.GetLength(1); j++)
			{
				if (blocks_transform[i, j] != null)
					Destroy(blocks_transform[i, j].gameObject);
			}
		}
		for (int i = 0; i < blocks_list.Count; i++)
		{
			if (blocks_list[i] != null)
				Destroy(blocks_list[i].gameObject);
		}
		for (int i = 0; i < Delete_list.Count; i++)
		{
			if (Delete_list[i] != null)
				Destroy(Delete_list[i].gameObject);
		}
		blocks_list.Clear();
		Delete_list.Clear();
		timer.localPosition = new Vector3(-20f, 0, 0);
            Soundmanager.PlayVoice(opendoor, effect_volume);
            google_tw.gameObject.SetActive(false);
            option_tw.gameObject.SetActive(false);
            isOpen = false;

            yield return new WaitForSeconds(0.2f);
            title_left.PlayForward();
            title_right.PlayForward();
            playbutton.PlayForward();
            yield return new WaitForSeconds(1f);

            //BG 오른쪽 위 왼쪽 아래에 고정된 블록 한 개씩 생성
            BG.GetComponent<BoxCollider>().enabled = false;
		// The board spans -1 to 6 cells, one cell beyond the 0..5 grid on each side.
		standPosition_A.localPosition = new Vector3(-block_WIDTH, -block_WIDTH, 0); //6A
		standPosition_B.localPosition = new Vector3(6 * block_WIDTH, 6 * block_WIDTH, 0); //6A+7
		//블록이 스크린을 벗어났는지 체크
		min.localPosition = Vector3.zero;
		max.localPosition = new Vector3(5 * block_WIDTH, 5 * block_WIDTH, 0);
		blocks_list.Clear();
		//처음 생성하는 블록들
		for (int i = 0; i < blocks_int.GetLength(0); i++)
		{
			for (int j = 0; j < blocks_int.GetLength(1); j++)
			{
				// blocks_int is filled here but the matching logic reads only block names.
				blocks_int[i, j] = UnityEngine.Random.Range(0, 7);
				blocks_transform[i, j] = MakeBlock(
					block_prefab, 
					position_num[i * 6 + j], 
					blocks_int[i, j].ToString(), 
					Vector3.zero, 
					true
					);
			}
		}
		Init_set();
	}

	//배경지에서 움직일 종류들 블록들 생성
	private Transform MakeBlock(GameObject newBlock, Transform parent, string name, Vector3 position, bool rand)
	{
        GameObject temp = Instantiate(newBlock); //프리팹으로 Instantiate
		temp.transform.parent = parent; //밑에 장식 요소이므로 부모 자식 관계로
		temp.transform.localScale = Vector3.one; //크기 지정
		temp.transform.localPosition = position; //위치 지정

		//중간지점 그래픽 수정
		if (rand) //무기 부분과 폭탄 부분 나타낼 때
		{
			// About a 1 in 50 chance each for a +100, +200 or +300 special. Name % 100 keeps the
			// colour.
			int num = UnityEngine.Random.Range(0, 50);
            if (num == 1)
            {
				name = (int.Parse(name) + 100).ToString();
            }
            else if (num == 2)
            {
                name = (int.Parse(name) + 200).ToString();
            }
            else if (num == 3)
            {
                name = (int.Parse(name) + 300).ToString();
            }
		}
		temp.name = name;
		temp.GetComponent<UISprite>().spriteName = "block_" + name;
		temp.GetComponent<UISprite>().depth = 2;
		temp.transform.GetChild(0).GetComponent<UISprite>().spriteName = "zombie_" + name; //인간 이미지
		temp.transform.GetChild(0).GetComponent<UISprite>().depth = 1;
		return temp.transform;
	}

	//이동하는 액션이 있으면 항상 조절함, BG에 바로 붙이지 않고 삭제 조건에 부합한 것들만 붙일 수 도 있안 조절
	private void PositionUpdate(Transform block, bool fit, bool delete)
	{
        //좌표를 타당한 배열로 이동
        block.parent = BG; //게임캔버스 컨테이너에 모듈들을 담음, 나중에 하단 부분을 배치하기 위해 부모 옮김
		// Maps a local position to a grid cell by rounding to the nearest block_WIDTH step. With
		// width 117, x = 170 gives (170 + 58.5) / 117 = 1, so column 1; x = 50 gives 0.
		int width = (int)(block.localPosition.x + block_WIDTH / 2) / (int)block_WIDTH;
		int height = (int)(block.localPosition.y + block_WIDTH / 2) / (int)block_WIDTH;
		// The cast truncates toward zero, so a position a little below -58.5 would still give
		// index 0. The extra "> 0" checks keep such blocks out of the array.
		if (
			!(width >= 0 && width < 6 &&
			height >= 0 && height < 6 &&
			block.localPosition.x + block_WIDTH / 2 > 0 && block.localPosition.y + block_WIDTH / 2 > 0) //음수 부분은 캐스팅으로 변경되지 않고 잘못된 배열 허용 방지
			)
		{
			// A block that lands off the board is destroyed only when delete is true; otherwise it
			// is left parented to BG and not placed in the grid.
			if (delete) //보드 밖의 블록은 삭제
			{
				Destroy(block.gameObject);
			}
		}
		else //계산 처리해서 배열에 추가하고 블록을 배경기판으로 이동
		{
			// Row index comes from y and column from x, so blocks_transform is [row, column] and
			// the matching anchor is position_num[row * 6 + column].
			blocks_transform[height, width] = block; //blocks transform에 새로운 좌표의 블록을 추가하고 BG에 부합한 부분으로 이동
			block.parent = position_num[height * 6 + width];
			// Only a fitted block is snapped to its anchor and tags the anchor "Player". Other
			// code treats "Player" as a settled cell that can be matched and cleared.
			if (fit)
			{
				block.localPosition = Vector3.zero;
				block.parent.tag = "Player";
			}
		}
	}

	//위치를 변하게 하는 요소가 없으므로 시각 좌표 배치 처리는 구현 x
	bool Delete(bool coroutine)
	{
		bool returnvar = false;
		Destroyed_position.Clear();
		//모든 체크값 초기화
		for (int i = 0; i < blocks_transform.GetLength(0); i++)
		{
			for (int j = 0; j < blocks_transform.GetLength(1); j++)
			{//DFS
				Delete_list.Clear();
				CheckNum_list.Clear();
				Check_Delete(i, j);
				// soundnum is reset for each start cell, so Effect picks audio_set slots from 0
				// again for each group.
				soundnum = 0;
				if (Delete_list.Count > 2)
				{
					returnvar = true;
					for (int k = Delete_list.Count - 1; k >= 0; k--)
					{
						if (Delete_list[k].parent.tag == "Player")
						{
							// The anchor position is recorded so MakeBlockandDrop can count the
							// holes in each column.
							Destroyed_position.Add(Delete_list[k].parent.localPosition);//삭제한 부분들 위치 저장->이후에 새로 값 만들어서 저장
							Delete_list[k].parent.tag = "Finish";
							int blocknum = int.Parse(Delete_list[k].name);//특수블록을 눌릴 때 실행
							// Specials are started only in coroutine mode. During Init_set
							// (coroutine false) matched specials are destroyed like plain blocks.
							if (blocknum > 99 && coroutine)
							{
								StartCoroutine(Delete_Special(blocknum, Delete_list[k].parent));
							}
							if (coroutine)
							{
								StartCoroutine(Effect(Delete_list[k], Delete_list[k].name, false));
							}
							else if(!coroutine)
							{
								Destroy(Delete_list[k].gameObject);
							}
						}
					}
				}
			}
		}
		return returnvar;
	}

	/// <summary>
	/// Clears a row (2xx), a column (1xx) or a 3×3 area (3xx) around the anchor whose name is its
	/// cell index. Any special tile hit starts its own Delete_Special, so specials chain. Each call
	/// adds 2 to wait_count, which holds the refill loop until the chain has had time to play.
	/// </summary>
	private IEnumerator Delete_Special(int num, Transform delete_transform_parent)
	{
		wait_count += 2;
		yield return new WaitForSeconds(0.3f);
		if (num / 100 == 2)
		{
			// The anchor name is its index row * 6 + column, so / 6 gives the row and % 6 the
			// column.
			int height = int.Parse(delete_transform_parent.name) / 6;
			for (int i = 0; i < 6; i++)
			{
				if (blocks_transform[height, i] != null)
				{
					if (blocks_transform[height, i].parent.tag == "Player")
					{
						Destroyed_position.Add(blocks_transform[height, i].parent.localPosition);
						blocks_transform[height, i].parent.tag = "Finish";
						StartCoroutine(Effect(blocks_transform[height, i], blocks_transform[height, i].name, true));
						if (int.Parse(blocks_transform[height, i].name) / 100 > 0)
						{
							num = int.Parse(blocks_transform[height, i].name);
							delete_transform_parent = blocks_transform[height, i].parent;
							StartCoroutine(Delete_Special(num, delete_transform_parent));
							Debug.Log(num);
						}
					}
				}
			}
		}
		else if (num / 100 == 1)
		{
			int width = int.Parse(delete_transform_parent.name) % 6;
			for (int i = 0; i < 6; i++)
			{
				if (blocks_transform[i, width] != null)
				{
					if (blocks_transform[i, width].parent.tag == "Player")
					{
						Destroyed_position.Add(blocks_transform[i, width].parent.localPosition);
						blocks_transform[i, width].parent.tag = "Finish";
						StartCoroutine(Effect(blocks_transform[i, width], blocks_transform[i, width].name, true));
						if (int.Parse(blocks_transform[i, width].name) / 100 > 0)
						{
							num = int.Parse(blocks_transform[i, width].name);
							delete_transform_parent = blocks_transform[i,width].parent;
							StartCoroutine(Delete_Special(num, delete_transform_parent));
						}
					}
				}
			}
		}
		else if (num / 100 == 3)
		{
			int width = int.Parse(delete_transform_parent.name)%6;
			int height = int.Parse(delete_transform_parent.name) / 6;
			for (int i = width-1; i < width + 2; i++)
			{
				for (int j = height - 1; j < height + 2; j++)
				{
					// Keeps the 3×3 area inside the 6×6 board at the edges and corners.
					if (i >= 0 && j >= 0 && i < 6 && j < 6)
					{
						if (blocks_transform[j,i] != null)
						{
							if (blocks_transform[j, i].parent.tag == "Player")
							{
								Destroyed_position.Add(blocks_transform[j, i].parent.localPosition);
								blocks_transform[j, i].parent.tag = "Finish";
								StartCoroutine(Effect(blocks_transform[j, i], blocks_transform[j, i].name, true));
								if (int.Parse(blocks_transform[j, i].name) / 100 > 0)
								{
									num = int.Parse(blocks_transform[j, i].name);
									delete_transform_parent = blocks_transform[j, i].parent;
									StartCoroutine(Delete_Special(num, delete_transform_parent));
								}
							}
						}
					}
				}
			}
		}
		yield return null;
	}

	/// <summary>
	/// Rerolls every matched cell until the starting board has no group of three. The new values
	/// come from Range(0, 6), but MakeBlock can still turn them into specials.
	/// </summary>
	private void Init_set()
    {
		bool isPlayerBlock = Delete(false);
		while (isPlayerBlock)
        {
			for (int i = 0; i < Destroyed_position.Count; i++)
			{
				int randomInt = UnityEngine.Random.Range(0, 6);
				Transform blockTransform = MakeBlock(block_prefab, BG, randomInt.ToString(), Destroyed_position[i], true);
				PositionUpdate(blockTransform, true, true);
			}
			isPlayerBlock = Delete(false);
		}
		isPlaying = true;
	}

	//효과음, 부서지는 이미지와 인간 나오는 이미지 배치
	private IEnumerator Effect(Transform tr, string name, bool iswait)
	{
		Transform tr_parent = tr.parent;
		float delay = UnityEngine.Random.Range(0, 0.2f);
		yield return new WaitForSeconds(delay);

		GameObject temp = Instantiate(broke);
		UISprite temp_sprite = temp.GetComponent<UISprite>();
		temp.transform.parent = tr_parent;
		temp.transform.localPosition = Vector3.zero;
		temp.transform.localScale = Vector3.one;
		temp_sprite.depth = 5;
		Destroy(tr.gameObject);
		// soundnum cycles through the three AudioSources so overlapping break sounds do not cut
		// each other off.
		audio_set[soundnum % 3].clip = broke_run;
		audio_set[soundnum % 3].volume = effect_volume;
		audio_set[soundnum % 3].Play();
		soundnum += 2;
		// Score is added when the break animation starts. It uses blockScore as it is at that
		// moment, not when the match was found.
		score += blockScore;
		label_score.text = score.ToString();
		if(int.Parse(name)/100 == 3)
		{
			GameObject bomb_object = Instantiate(bomb);
			UISprite bomb_sprite = bomb_object.GetComponent<UISprite>();
			bomb_object.transform.parent = BG;
			bomb_object.transform.localPosition = tr_parent.localPosition;
			bomb_object.transform.localScale = Vector3.one;
			bomb_sprite.depth = 4;
			bomb_sprite.spriteName = "zombie_" + name;
		}

		for (int i = 0; i < 6; i++)
		{
			temp_sprite.spriteName = "block_broke_" + i;
			yield return new WaitForSeconds(0.1f);
			//부서지는 도중에 인간이 달려나옴
			if (i == 3)
			{
				audio_run.clip = run_clip;
				audio_run.volume = effect_volume;
				audio_run.Play();
				soundnum += 1;
				if (int.Parse(name)/100 == 0)
				{
					GameObject run_object = Instantiate(run);
					UISprite run_sprite = run_object.GetComponent<UISprite>();
					UISpriteAnimation run_anim = run_object.GetComponent<UISpriteAnimation>();
					TweenPosition tp = run_object.GetComponent<TweenPosition>();
					run_object.transform.parent = BG;
					run_object.transform.localPosition = tr_parent.localPosition;
					run_object.transform.localScale = Vector3.one;
					run_sprite.depth = 4;
					tp.from = run_object.transform.localPosition;
					int runPositionIndex = UnityEngine.Random.Range(0, 10);
					tp.to = random_runPosition[runPositionIndex].localPosition;
					tp.duration = 2;
					tp.ResetToBeginning();
					tp.PlayForward();
					string runType;
					if(runPositionIndex < 4)
					{
						runType = "_runf";
						run_sprite.flip = UIBasicSprite.Flip.Nothing;
					}
					else if(runPositionIndex < 7)
					{
						runType = "_runs";
						run_sprite.flip = UIBasicSprite.Flip.Horizontally;
					}
					else
					{
						runType = "_runs";
						run_sprite.flip = UIBasicSprite.Flip.Nothing;
					}
					run_sprite.spriteName = "zombie_" + name + runType + "_0";
					run_anim.namePrefix = "zombie_" + name + runType;
					run_object.AddComponent<RunZombie>();
				}
				else if (int.Parse(name) / 100 == 1)
				{
					for (int j = 0; j < 2; j++)
					{
						GameObject run_object = Instantiate(run);
						UISprite run_sprite = run_object.GetComponent<UISprite>();
						UISpriteAnimation run_anim = run_object.GetComponent<UISpriteAnimation>();
						TweenPosition tp = run_object.GetComponent<TweenPosition>();
						run_object.transform.parent = BG;
						run_object.transform.localPosition = tr_parent.localPosition;
						run_object.transform.localScale = Vector3.one;
						run_sprite.depth = 4;
						tp.from = run_object.transform.localPosition;
						if(j == 0)
						{
							tp.to = tp.from + new Vector3(0, 1000, 0);
						}
						else
						{
							tp.to = tp.from - new Vector3(0, 1000, 0);
							run_sprite.flip = UIBasicSprite.Flip.Vertically;
						}
						tp.duration = 0.5f;
						tp.ResetToBeginning();
						tp.PlayForward();
						run_sprite.spriteName = "zombie_" + name + "_effect_0";
						run_anim.namePrefix = "zombie_" + name + "_effect";
						run_object.AddComponent<RunZombie>();
					}
					GameObject effect_h = Instantiate(effect_height);
					effect_h.transform.parent = BG;
					effect_h.transform.localPosition = tr_parent.localPosition;
					effect_h.transform.localScale = Vector3.one;
					effect_h.GetComponent<UISprite>().depth = 3;
				}
				else if (int.Parse(name) / 100 == 2)
				{
					for (int j = 0; j < 2; j++)
					{
						GameObject run_object = Instantiate(run);
						UISprite run_sprite = run_object.GetComponent<UISprite>();
						UISpriteAnimation run_anim = run_object.GetComponent<UISpriteAnimation>();
						TweenPosition tp = run_object.GetComponent<TweenPosition>();
						run_object.transform.parent = BG;
						run_object.transform.localPosition = tr_parent.localPosition;
						run_object.transform.localScale = Vector3.one;
						run_sprite.depth = 4;
						tp.from = run_object.transform.localPosition;
						if (j == 0)
						{
							tp.to = tp.from + new Vector3(1000, 0, 0);
						}
						else
						{
							tp.to = tp.from - new Vector3(1000, 0, 0);
							run_sprite.flip = UIBasicSprite.Flip.Horizontally;
						}
						tp.duration = 0.5f;
						tp.ResetToBeginning();
						tp.PlayForward();
						run_sprite.spriteName = "zombie_" + name + "_effect_0";
						run_anim.namePrefix = "zombie_" + name + "_effect";
						run_object.AddComponent<RunZombie>();
					}
					GameObject effect_w = Instantiate(effect_width);
					effect_w.transform.parent = BG;
					effect_w.transform.localPosition = tr_parent.localPosition;
					effect_w.transform.localScale = Vector3.one;
					effect_w.GetComponent<UISprite>().depth = 3;
				}
			}
		}
		Destroy(temp);
	}

	/// <summary>
	/// Flood fill from (height, width) that adds every orthogonally connected block of the same
	/// kind to Delete_list. Kind is name % 100, so special tiles (100+, 200+, 300+) match their
	/// plain colour. CheckNum_list holds visited cells as row * 6 + column, so each cell is added
	/// once.
	/// </summary>
	private void Check_Delete(int height, int width)
	{
		if (blocks_transform[height, width] != null) //같은 색이 모여있는 지 확인
		{
			Delete_list.Add(blocks_transform[height, width]);
			CheckNum_list.Add(height * 6 + width);

			if (height - 1 >= 0)
			{
				if (blocks_transform[height - 1, width] != null)
				{
					if (int.Parse(blocks_transform[height, width].name) % 100 == int.Parse(blocks_transform[height - 1, width].name) % 100)
					{
						// count reaches CheckNum_list.Count only when the neighbour is not yet
						// visited. This stops the recursion from looping back between two cells.
						int count = 0;
						for (int i = 0; i < CheckNum_list.Count; i++)
						{
							if (CheckNum_list[i] == (height - 1) * 6 + width)
							{
								break;
							}
							count++;
						}
						if (count == CheckNum_list.Count)
						{
							Check_Delete(height - 1, width);
						}
					}
				}
			}
			if (width - 1 >= 0)
			{
				if (blocks_transform[height, width - 1] != null)
				{
					if (int.Parse(blocks_transform[height, width].name) % 100 == int.Parse(blocks_transform[height, width - 1].name) % 100)
					{
						int count = 0;
						for (int i = 0; i < CheckNum_list.Count; i++)
						{
							if (CheckNum_list[i] == (height) * 6 + width - 1)
							{
								break;
							}
							count++;
						}
						if (count == CheckNum_list.Count)
						{
							Check_Delete(height, width - 1);
						}
					}
				}
			}
			if (height + 1 < 6)
			{
				if (blocks_transform[height + 1, width] != null)
				{
					if (int.Parse(blocks_transform[height, width].name) % 100 == int.Parse(blocks_transform[height + 1, width].name) % 100)
					{
						int count = 0;
						for (int i = 0; i < CheckNum_list.Count; i++)
						{
							if (CheckNum_list[i] == (height + 1) * 6 + width)
							{
								break;
							}
							count++;
						}
						if (count == CheckNum_list.Count)
						{
							Check_Delete(height + 1, width);
						}
					}
				}
			}
			if (width + 1 < 6)
			{
				if (blocks_transform[height, width + 1] != null)
				{
					if (int.Parse(blocks_transform[height, width].name) % 100 == int.Parse(blocks_transform[height, width + 1].name) % 100)
					{
						int count = 0;
						for (int i = 0; i < CheckNum_list.Count; i++)
						{
							if (CheckNum_list[i] == (height) * 6 + width + 1)
							{
								break;
							}
							count++;
						}
						if (count == CheckNum_list.Count)
						{
							Check_Delete(height, width + 1);
						}
					}
				}
			}
		}
	}

	private enum Direction { horizon, vertical } // 드래그 방향을 체크하기 위한 enum
	//구글 부분
	public TweenPosition google_tw;
	public TweenPosition option_tw;
	private bool isOpen;
	public void Google_Open()
	{
		// The Google and option panels share isOpen, so only one can open at a time.
		if(!isOpen)
		   {
			google_tw.gameObject.SetActive(true);
			google_tw.PlayForward();
			isOpen = true;
		   }
	}
	public void Google_Close()
	{
		google_tw.PlayReverse();
		isOpen = false;
	}
	public void Option_Open()
	{
		if(!isOpen)
		{
			option_tw.gameObject.SetActive(true);
			option_tw.PlayForward();
			isOpen = true;
		}

	}
	public void Option_Close()
	{
		option_tw.PlayReverse();
		isOpen = false;
	}
}
