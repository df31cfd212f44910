/*
 * Two visitors over profile kinds. Handlers are registered per kind with chained calls, and then a
 * profile's Accept calls back the Visit overload for its own kind. ProfileSelector turns a profile
 * into a value of type T: the handler's result goes into a field, which Select returns right after
 * Accept. ProfileRenderer only runs the handler. Any kind left without a handler throws
 * NotImplementedException when visited.
 */
using System;
using UnityEngine;

namespace drataVio.models.profiles {
public sealed class ProfileSelector<T> : IProfileView
{
    public delegate T UserProfileSelector(IUserProfile profile);
    public delegate T NpcProfileSelector(INpcProfile profile);
    public delegate T GroupProfileSelector(IGroupProfile profile);
    public delegate T AdminProfileSelector(IAdminProfile profile);

    private T _selected;
    /// <summary>
    /// The one IProfile-taking method converts to all four delegate types because delegate
    /// parameters are contravariant.
    /// </summary>
    private UserProfileSelector _userSelector = NotImplementedSelector;
    private NpcProfileSelector _npcSelector = NotImplementedSelector;
    private GroupProfileSelector _groupSelector = NotImplementedSelector;
    private AdminProfileSelector _adminSelector = NotImplementedSelector;

    static T NotImplementedSelector(IProfile profile) {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Returns this so registrations chain, e.g. new ProfileSelector&lt;string&gt;().User(u =&gt;
    /// u.name).Npc(n =&gt; n.faction).Select(p). A later call for the same kind replaces the
    /// earlier handler.
    /// </summary>
    public ProfileSelector<T> User(UserProfileSelector selector) {
        _userSelector = selector;
        return this;
    }

    public ProfileSelector<T> Npc(NpcProfileSelector selector) {
        _npcSelector = selector;
        return this;
    }

    public ProfileSelector<T> Group(GroupProfileSelector selector) {
        _groupSelector = selector;
        return this;
    }

    public ProfileSelector<T> Admin(AdminProfileSelector selector) {
        _adminSelector = selector;
        return this;
    }

    public T Select(IProfile profile) {
        // Accept dispatches to one Visit overload, which fills _selected before control returns
        // here. The value stays in the field after Select returns.
        profile.Accept(this);
        return _selected;
    }

    public void Visit(IUserProfile profile) {
        _selected = _userSelector(profile);
    }

    public void Visit(INpcProfile profile) {
        _selected = _npcSelector(profile);
    }

    public void Visit(IGroupProfile profile) {
        _selected = _groupSelector(profile);
    }

    public void Visit(IAdminProfile profile) {
        _selected = _adminSelector(profile);
    }
}

public sealed class ProfileRenderer : IProfileView
{
    public delegate void UserProfileRenderer(IUserProfile profile);
    public delegate void NpcProfileRenderer(INpcProfile profile);
    public delegate void GroupProfileRenderer(IGroupProfile profile);
    public delegate void AdminProfileRenderer(IAdminProfile profile);

    /// <summary>
    /// An unset renderer throws when its profile kind is rendered, just as in ProfileSelector.
    /// </summary>
    private UserProfileRenderer _userRenderer = NotImplementedRenderer;
    private NpcProfileRenderer _npcRenderer = NotImplementedRenderer;
    private GroupProfileRenderer _groupRenderer = NotImplementedRenderer;
    private AdminProfileRenderer _adminRenderer = NotImplementedRenderer;

    static void NotImplementedRenderer(IProfile profile) {
        throw new NotImplementedException();
    }

    public ProfileRenderer User(UserProfileRenderer renderer) {
        _userRenderer = renderer;
        return this;
    }

    public ProfileRenderer Npc(NpcProfileRenderer renderer) {
        _npcRenderer = renderer;
        return this;
    }

    public ProfileRenderer Group(GroupProfileRenderer renderer) {
        _groupRenderer = renderer;
        return this;
    }

    public ProfileRenderer Admin(AdminProfileRenderer renderer) {
        _adminRenderer = renderer;
        return this;
    }

    public void Render(IProfile profile) {
        profile.Accept(this);
    }

    public void Visit(IUserProfile profile) {
        _userRenderer(profile);
    }

    public void Visit(INpcProfile profile) {
        _npcRenderer(profile);
    }

    public void Visit(IGroupProfile profile) {
        _groupRenderer(profile);
    }

    public void Visit(IAdminProfile profile) {
        _adminRenderer(profile);
    }
}
}
