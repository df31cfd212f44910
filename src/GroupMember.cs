/*
 * Fills one row of a group's member list, either for a current member or for an applicant, and
 * wires its single action button. Each public Init stores the profile in _model, builds a click
 * callback and a rank caption, and passes them to the private Init with a status index. The index
 * is 0 for an online member, 1 for an offline member and 2 for an applicant. The private Init sets
 * texts and icons and decides whether the button shows, using whether the viewer belongs to this
 * group and holds the EDIT_MEMBER right. ShowProfile later opens the profile kept in _model.
 */
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using scene;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using prefabs;


public class GroupMember : MonoBehaviour
{
    public delegate void ShowMemberEditorDelegate(Group.Member member);
    
    public Image rankIcon;
    public Logo userIcon;
    public Image memberStatus;
    public Text memberName;
    public Text memberRank;
    public Button memberAction;
    public Image memberActionIcon;

    public Sprite editIcon;
    public Sprite viewIcon;

    private IUserProfile _model;

    public void Init(IGroupProfileable group, Group.Member member, ShowMemberEditorDelegate showMemberEditorDelegate = null)
    {
        _model = member;        
        
        // The callback is always created, even when no delegate is given, so for members the
        // button's visibility depends only on whether the viewer belongs to this group.
        UnityAction actionCallback = () =>
        {
            if (showMemberEditorDelegate != null)
                showMemberEditorDelegate(member);
        };

        // The caption key comes from the numeric rank, e.g. groupRank 2 gives "group.rank.2".
        string rankText = Models.i18n.Get(string.Format("group.rank.{0}", member.groupRank));
        
        // Index 0 for online and 1 for offline selects the status icon, and both take the member
        // branch of the button logic in the private Init.
        Init(group, _model, rankText, member.online ? 0 : 1, actionCallback);
    }

    public void Init(Group group, Group.Applicant applicant)
    {
        _model = applicant;
        UnityAction actionCallback;

        // There are three cases. A full group offers only rejection. A group with an active group
        // war explains that the applicant cannot be accepted. Otherwise the dialog offers both
        // accept and reject, and each choice starts its action and slides the dialog out.
        if (group.numMembers < Group.MAX_MEMBERS)
        {
            if (group.groupWar != null)
            {
                actionCallback = delegate
                {
                    // The closures read the _model field when clicked, not when built; a re-Init
                    // replaces the listener at the same time, so the field and the callback always
                    // match.
                    Dialog.Show(Models.i18n.Get("group.application.title", "name", _model.name)
                        , Models.i18n.Get("group.application.error.groupWar", "name", _model.name));
                };
            }
            else
            {
                actionCallback = delegate
                {
                    Dialog.Show(Models.i18n.Get("group.application.title", "name", _model.name)
                        , applicant.message
                        , Models.i18n.Get("group.applicant.accept"), delegate(Dialog dialog)
                            {
                                new AddMember(_model.userID).Run();
                                dialog.SlideOut();
                            }
                        , Models.i18n.Get("group.applicant.reject"), delegate(Dialog dialog)
                            {
                                new RejectApplication(_model.userID).Run();
                                dialog.SlideOut();
                            });
                };
            }
        }
        else
        {
            actionCallback = delegate
            {
                Dialog.Show(Models.i18n.Get("group.application.title", "name", _model.name)
                    , applicant.message
                    , Models.i18n.Get("group.applicant.reject"), delegate(Dialog dialog)
                        {
                            new RejectApplication(_model.userID).Run();
                            dialog.SlideOut();
                        });
            };
        }

        var rankText = Models.i18n.Get("group.applicant");

        
        // Status 2 marks an applicant row, which shows the button only to users with the edit
        // right.
        Init(group, _model, rankText, 2, actionCallback);
    }

    private void Init(IGroupProfileable group, IUserProfile model, string rankText, int status,
        UnityAction actionCallback)
    {
        memberName.text = model.name;
        memberRank.text = rankText;
        rankIcon.sprite = Models.con.GetRankSprite(model.rank);
        userIcon.SetData(model, true);

        bool isMyGroup = group.IsMyGroup();

        // Online and offline status is shown only to viewers who belong to this group.
        if (isMyGroup)
        {
            memberStatus.gameObject.SetActive(true);
            memberStatus.sprite = Models.con.groupMemberStatusIcons[status];
        }
        else
        {
            memberStatus.gameObject.SetActive(false);
        }


        // The edit right counts only when the viewer is looking at their own group.
        var userHasRight = isMyGroup && Models.group.HasUserRight(Group.Rights.EDIT_MEMBER);

        // Member rows show the button to group members, with an edit icon on the viewer's own row
        // or with the right, and a view icon otherwise. Applicant rows always use the edit icon.
        if (status <= 1)
        {
            memberAction.gameObject.SetActive(isMyGroup && actionCallback != null);
            memberActionIcon.sprite = model.IsMyUser() || userHasRight ? editIcon : viewIcon;
        }
        else
        {
            memberAction.gameObject.SetActive(userHasRight && actionCallback != null);
            memberActionIcon.sprite = editIcon;
        }

        // Rows are reused from a pool, so old listeners must be removed; otherwise a click would
        // also fire the callbacks of earlier rows.
        memberAction.onClick.RemoveAllListeners();
        if (actionCallback != null)
            memberAction.onClick.AddListener(actionCallback);
    }

    public void ShowProfile()
    {
        _model.DisplayProfile();
    }


}
