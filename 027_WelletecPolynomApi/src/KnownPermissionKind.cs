namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Enumerates kinds of known (under C code) prmissions.
    /// </summary>
    public enum KnownPermissionKind
    {
        ///<source>
        ///'Разрешена работа в соответствии с импортной спецификой'
        ///</source>
        EditApplicability = 0,
        ///<source>
        ///'Возможность создавать и редактировать библиотечные компоненты модулей и деталей'
        ///</source>
        AddLibraryComponents = 1,
        ///<source>
        ///'Возможность редактирования вертикальных разделов ИСО'
        ///</source>
        VerticalAdministration = 2,
        ///<source>
        ///'Возможность создания и модификации отчетов, основанных на вертикальных разделах ИСО'
        ///</source>
        VerticalEditreports = 3,
        ///<source>
        ///'Возможность администрирования режимов резания'
        ///</source>
        CuttingModesAdministration = 4,
        ///<source>
        ///'Возможность администрирования данных для процессов сварки'
        ///</source>
        WeldingAdministration = 5,
        ///<source>
        ///'Возможность администрирования норм расхода материала'
        ///</source>
        ModnormAdministration = 6,
        ///<source>
        ///'Возможность администрирования норм времени'
        ///</source>
        WorknormAdministration = 7,
        ///<source>
        ///'Доступна вкладка размеры'
        ///</source>
        UseAllTypesizesTab = 8,
        ///<source>
        ///'Есть возможность редактировать ограниченные списки'
        ///</source>
        EditRestrictiveLists = 9,
        ///<source>
        ///'Объекты доступны во всех контейнерах с ограниченными списками, в которых данный пользователь описан'
        ///</source>
        ObjectInAllRestrictiveLists = 10,
        ///<source>
        ///'Возможность пользоваться категорией всех задач'
        ///</source>
        UseAllTicketsCategory = 11,
        ///<source>
        ///'Возможность создавать и модифицировать объекты, не включенные в контейнер с ограниченными списками'
        ///</source>
        ObjectsWithoutRestrictiveLists = 12,
        ///<source>
        ///'Доступна вкладка конструкторская состав изделия на карточке объекта'
        ///</source>
        UseConstructorComponentsTab = 13
    }
}
