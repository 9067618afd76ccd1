/*
 * Gives shared access to one MailAndroid through the inherited static instance and Get.
 */
using Utils.Core;
using Utils.Social.Internal;

namespace Utils.Social
{
    public class MailManager : SingletonInstance<MailAndroid>
    {
    }

}
