-- Schéma de la base de Polaris (PostgreSQL) : seulement les tables, colonnes,
-- vues et fonctions que le code utilise. Le démarrage l'exécute dans une base vide.

CREATE TABLE classification (
    no_classification bigint PRIMARY KEY,
    no_classificationlien bigint
);

-- Modèles : un modèle est unique par sous-famille, marque et catégories 1 à 4 ;
-- 16384 est la valeur par défaut d'une référence
CREATE TABLE modele (
    no_modele bigint PRIMARY KEY,
    no_marque bigint,
    no_classification bigint,
    no_grille_taille bigint,
    no_etiquette text,
    no_categorie1 bigint,
    no_categorie2 bigint,
    no_categorie3 bigint,
    no_categorie4 bigint,
    no_sous_famille bigint,
    no_groupe_taxe bigint,
    no_pays bigint,
    zonage text,
    codedouane text,
    poids numeric,
    garantielegale text,
    garantiedure text,
    code text,
    UNIQUE (no_sous_famille, no_marque, no_categorie1, no_categorie2, no_categorie3, no_categorie4)
);

-- Critères (déclinaisons) d'un modèle : uniques par modèle et niveaux 1 à 4
CREATE TABLE critmod (
    no_critmod bigserial PRIMARY KEY,
    no_modele bigint,
    quarantaine integer NOT NULL DEFAULT 0,
    no_niveau1 bigint,
    no_niveau2 bigint,
    no_niveau3 bigint,
    no_niveau4 bigint,
    no_collection bigint,
    no_saison bigint,
    zonage text,
    libelle text,
    prixdif boolean NOT NULL DEFAULT false,
    no_sequencephoto bigint,
    UNIQUE (no_modele, no_niveau1, no_niveau2, no_niveau3, no_niveau4)
);

-- Propriétés des modèles (1 à 60) et des critères (1 à 40), en texte
DO $$
BEGIN
    FOR i IN 1..60 LOOP
        EXECUTE format('ALTER TABLE modele ADD COLUMN propriete%s text', i);
    END LOOP;
    FOR i IN 1..40 LOOP
        EXECUTE format('ALTER TABLE critmod ADD COLUMN propriete%s text', i);
    END LOOP;
END $$;

-- Tables de référence des modèles et des critères ; catégories et niveaux : type 1 à 4
CREATE TABLE marque (no_marque bigint PRIMARY KEY, libelle text);
CREATE TABLE sous_famille (no_sous_famille bigint PRIMARY KEY, libelle text);
CREATE TABLE saison (no_saison bigint PRIMARY KEY, libelle text);
CREATE TABLE groupe_taxe (no_groupe_taxe bigint PRIMARY KEY, libelle text);
CREATE TABLE pays (no_pays bigint PRIMARY KEY, libelle text);
CREATE TABLE categorie (no_categorie bigint PRIMARY KEY, type integer, libelle text);
CREATE TABLE niveau (no_niveau bigserial PRIMARY KEY, type integer, libelle text);
CREATE TABLE grille_taille (no_grille_taille bigint PRIMARY KEY, libelle text);

-- Tailles d'une grille, dans leur ordre
CREATE TABLE libtaille (
    no_libtaille bigint PRIMARY KEY,
    no_grille_taille bigint,
    ordre integer,
    libelle text
);

CREATE TABLE collection (
    no_collection bigint PRIMARY KEY,
    date_debut date,
    analysedatedebut date,
    analysedatefin date,
    libelle text
);

-- Commandes fournisseur ; solde : la commande est close (plus de reliquat attendu)
CREATE TABLE entcde (
    no_entcde bigint PRIMARY KEY,
    no_collection bigint,
    quarantaine integer NOT NULL DEFAULT 0,
    annulation boolean NOT NULL DEFAULT false,
    maj integer NOT NULL DEFAULT 0,
    solde boolean NOT NULL DEFAULT false,
    libelle text
);

-- qt_liv : la quantité déjà reçue, pa : le prix d'achat
CREATE TABLE ligcde (
    no_entcde bigint,
    no_critmod bigint,
    qt_cde numeric,
    no_ligcde bigserial PRIMARY KEY,
    qt_liv numeric NOT NULL DEFAULT 0,
    pa numeric
);

-- Bons de transfert entre magasins, comme les commandes
CREATE TABLE enttra (
    no_enttra bigint PRIMARY KEY,
    solde boolean NOT NULL DEFAULT false
);

CREATE TABLE ligtra (
    no_ligtra bigserial PRIMARY KEY,
    no_enttra bigint,
    no_critmod bigint,
    qt_tra numeric,
    qt_liv numeric NOT NULL DEFAULT 0,
    pa numeric
);

-- Mouvements (réceptions, livraisons...) ; maj = 2 : validé
CREATE TABLE entmvt (
    no_entmvt bigserial PRIMARY KEY,
    no_collection bigint,
    quarantaine integer NOT NULL DEFAULT 0,
    annulation boolean NOT NULL DEFAULT false,
    maj integer NOT NULL DEFAULT 0,
    flag_type integer,
    libelle text,
    no_magasin text,
    date_ent date
);

CREATE TABLE ligmvt (
    no_entmvt bigint,
    no_critmod bigint,
    qt_liv numeric,
    no_ligmvt bigserial PRIMARY KEY,
    pa numeric
);

-- Détail d'une ligne de mouvement par article
CREATE TABLE detmvt (
    no_detmvt bigserial PRIMARY KEY,
    no_ligmvt bigint,
    no_article bigint,
    qt_liv numeric,
    t_flag_type integer
);

-- Stock par article (critère, taille, magasin)
CREATE TABLE article (
    no_article bigint PRIMARY KEY,
    no_critmod bigint,
    no_magasin text,
    pamp numeric,
    stock integer,
    no_libtaille bigint
);

CREATE TABLE mvtdet (
    no_article bigint,
    qt_mvt numeric,
    t_typeent integer,
    t_datevaleur date
);

-- Ventes
CREATE TABLE detvte (
    no_article bigint,
    qt_vte numeric,
    pamp numeric,
    date_vte date
);

-- Modèles en attente de création (le modèle est en JSON)
CREATE TABLE tmpmodele (
    no_tmpmodele bigserial PRIMARY KEY,
    modele text,
    dateinsert timestamp,
    datemodification timestamp,
    groupinsert text,
    no_critmod bigint
);

-- Factures : action demandée sur une facture
CREATE TABLE facture (
    no_facture bigint PRIMARY KEY,
    action integer
);

-- Réglages des utilisateurs (clé, valeur en texte)
CREATE TABLE paramutilisateur (
    code_utilisateur text,
    cle text,
    valeur text,
    PRIMARY KEY (code_utilisateur, cle)
);

-- Magasins
CREATE TABLE magasin (
    no_magasin text PRIMARY KEY,
    libelle text
);

-- Droits des utilisateurs (constantes de IOLicence.CSTRights)
CREATE TABLE droitutilisateur (
    code_utilisateur text,
    droit text,
    PRIMARY KEY (code_utilisateur, droit)
);

-- Formats d'étiquettes
CREATE TABLE etiquette (
    no_etiquette text PRIMARY KEY,
    libelle text
);

-- Mouvements entre magasins : entête, magasin, ligne
CREATE TABLE mvtent (
    no_mvtent bigint PRIMARY KEY,
    libelle text
);

CREATE TABLE mvtmagasin (
    no_mvtmagasin bigint PRIMARY KEY,
    no_mvtent bigint
);

CREATE TABLE mvtlig (
    no_mvtlig bigint PRIMARY KEY,
    no_mvtmagasin bigint
);

-- Préparations d'impression : statut 0 imprimé, 1 à imprimer ; paramsxml : le
-- TravailImpressionPreparee en XML
CREATE TABLE prepaimpression (
    no_prepaimpression text PRIMARY KEY,
    statut integer NOT NULL DEFAULT 1,
    typeimpression integer NOT NULL DEFAULT 0,
    paramsxml text,
    libelle text,
    nbpages integer NOT NULL DEFAULT 0,
    nbetiquettes integer NOT NULL DEFAULT 0,
    no_magasin text,
    no_etiquette text,
    datepreparation timestamp,
    dateimpression timestamp,
    quarantaine integer NOT NULL DEFAULT 0
);

-- Trace des actions sur les préparations d'impression
CREATE TABLE logprepaimpression (
    no_logprepaimpression bigserial PRIMARY KEY,
    no_prepaimpression text,
    action integer,
    typeimpression integer,
    libelle text,
    nbpages integer,
    code_utilisateur text,
    base text,
    datelog timestamp
);
