/*
 * Enumerations for analytics event parameters: store and acquisition types, acquisition sources,
 * social networks, share types and authorization networks. All values are implicit and numbered
 * from zero in declaration order, so inserting a member shifts the numbers of the members after
 * it.
 */
using System.Runtime.CompilerServices;

namespace UnityEngine.Analytics.Experimental {
    public enum StoreType {
        Soft,
        Premium
    }

    public enum AcquisitionType {
        Soft,
        Premium
    }

    public enum AcquisitionSource {
        None, Store, Earned, Promotion, Gift, RewardedAd, TimedReward, SocialReward
    }

    public enum SocialNetwork {
        None,
        Facebook,
        Twitter,
        Instagram,
        GooglePlus,
        Pinterest,
        WeChat,
        Weibo,
        QQ,
        Zhihu,
        VK,
        OK_ru
    };

    public enum ShareType {
        None,
        TextOnly,
        Image,
        Video,
        Invite,
        Achievement
    };

    public enum AuthorizationNetwork {
        None, Internal, Facebook, Twitter, Google, GameCenter
    };
}
