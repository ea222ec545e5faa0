/*
 * Stand-in for Windows' user32 under Mono, loaded for [DllImport("user32")]. It holds only
 * GetScrollPos, the one call that RichTextBoxLine makes. Mono's Windows Forms draws its own scroll
 * bars, so the position is the Value of the text box's own scroll bar, read through Mono's
 * embedding API. On Windows the real user32 serves and this file is not used.
 */
#include <mono/metadata/class.h>
#include <mono/metadata/image.h>
#include <mono/metadata/object.h>

#define SB_HORZ 0

int GetScrollPos(void *hWnd, int nBar)
{
    MonoImage *forms = mono_image_loaded("System.Windows.Forms");
    MonoClass *control = mono_class_from_name(forms, "System.Windows.Forms", "Control");
    MonoClass *textBox = mono_class_from_name(forms, "System.Windows.Forms", "TextBoxBase");
    MonoClass *scrollBar = mono_class_from_name(forms, "System.Windows.Forms", "ScrollBar");
    void *args[1] = { &hWnd };
    MonoObject *owner = mono_runtime_invoke(mono_class_get_method_from_name(control, "FromHandle", 1),
                                            NULL, args, NULL);
    MonoObject *bar = NULL;
    if (owner == NULL || mono_object_isinst(owner, textBox) == NULL)
    {
        return 0;
    }
    mono_field_get_value(owner, mono_class_get_field_from_name(textBox, nBar == SB_HORZ ? "hscroll" : "vscroll"), &bar);
    MonoObject *value = mono_property_get_value(mono_class_get_property_from_name(scrollBar, "Value"), bar, NULL, NULL);
    return *(int *)mono_object_unbox(value);
}
